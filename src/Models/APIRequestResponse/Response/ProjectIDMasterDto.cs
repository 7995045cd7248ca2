/*
 * Models the employee project-ID reply: ProjectIDResponse, parsed by GetObjectFromJson, holds the
 * ProjectIDS list of project IDs, descriptions and statuses.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using JalveTo.Models.Generics;

namespace JalveTo.Models.APIRequestResponse.Response
{
    public class ProjectIDResponse: ServiceResponseObject<ProjectIDResponse>
    {
        public ExpenseEmpProjIdsResp ExpenseEmpProjIdsResp { get; set; }
    }

    public class ProjectID
    {
        public string ProjID { get; set; }
        /// <summary>
        /// ProjDescr is typed object, so a JSON string stays a string, while an object or array
        /// arrives as a JToken.
        /// </summary>
        public Object ProjDescr { get; set; }
        public string ProjStatus { get; set; }
    }

    public class ExpenseEmpProjIdsResp
    {
        [JsonProperty("ProjectIDS")]
        [JsonConverter(typeof(Helper.SingleOrArrayConverter<ProjectID>))]
        public List<ProjectID> ProjectIDS { get; set; }
    }
}
