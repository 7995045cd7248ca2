/*
 * Models the ticket-details JSON as nested wrappers: PlatinumSupportRoot holds an
 * SNTicketDetaiels, which holds lists of CloseTickets and OpenTickets, and each of those holds
 * lists of request and incident results. Each list property is marked JsonIgnore and paired with
 * an object-typed shadow property that Json.NET binds to the JSON key instead. The shadow's setter
 * accepts either a JSON array or a single JSON object and stores a list in both cases, so callers
 * read a list whether the service sent one item or many. When a key is missing, null or scalar,
 * the paired list stays null, so readers must check it before iterating.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace JalveTo.Models
{
    /// <summary>
    /// Sits one level below SNTicketDetaiels; each instance carries its own request and incident
    /// lists, filled by the shadow setters below.
    /// </summary>
    public class CloseTickets
    {
        //**********************************************************************************
        #region::CloseTicket
        [JsonIgnore]
        public List<RequestCloseTicketsResult> RequestCloseTicketsResult { get; set; }

        /// <summary>
        /// Json.NET binds the RequestCloseTicketsResult key here rather than to the typed list
        /// above, because the declared type object lets it accept either a JToken array or a JToken
        /// object; the setter then converts it into the typed list.
        /// </summary>
        [JsonProperty(PropertyName = "RequestCloseTicketsResult")]
        public object _requestcloseticketstesult
        {
            // Returns the typed list itself, so serializing writes the key as an array, or as null
            // when nothing was set, never as a single object.
            get
            {
                return this.RequestCloseTicketsResult;
            }
            set
            {
                // Any value that is not a JToken, including null, a plain string or number, or a
                // List assigned from code, is ignored and the list keeps its previous value.
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    // Only Array and Object token types are handled; any other token type falls
                    // through without assigning.
                    if (jAToken.Type == JTokenType.Array)
                    {
                        // An empty JSON array yields an empty list, not null.
                        this.RequestCloseTicketsResult = jAToken.ToObject<List<RequestCloseTicketsResult>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        // Wraps a lone object in a one-element list, so a single JSON object ends
                        // up with Count 1, the same shape a one-item array would give.
                        this.RequestCloseTicketsResult = new List<RequestCloseTicketsResult>() { jAToken.ToObject<RequestCloseTicketsResult>() };
                    }
                }
            }
        }

        [JsonIgnore]
        public List<IncidentCloseTicketsResult> IncidentCloseTicketsResult { get; set; }

        /// <summary>
        /// Same array-or-object normalization as the request shadow property, applied to the
        /// IncidentCloseTicketsResult key.
        /// </summary>
        [JsonProperty(PropertyName = "IncidentCloseTicketsResult")]
        public object _incidentcloseticketsresult
        {
            get
            {
                return this.IncidentCloseTicketsResult;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.IncidentCloseTicketsResult = jAToken.ToObject<List<IncidentCloseTicketsResult>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.IncidentCloseTicketsResult = new List<IncidentCloseTicketsResult>() { jAToken.ToObject<IncidentCloseTicketsResult>() };
                    }
                }
            }
        }
        #endregion
        //**********************************************************************************
    }
    /// <summary>
    /// Flat string record for one open request; every field, dates included, stays a string, so
    /// sys_created_on is not parsed here.
    /// </summary>
    public class RequestOpenTicketsResult
    {
        public string cat_item { get; set; }
        public string short_description { get; set; }
        public string description { get; set; }
        public string request { get; set; }
        public string company { get; set; }
        public string state { get; set; }
        public string number { get; set; }
        public string sys_created_on { get; set; }
        public string request_requested_for { get; set; }
        public string stage { get; set; }
        public string assignment_group { get; set; }
        public string sys_created_by { get; set; }
        public string request_type { get; set; }
    }
    /// <summary>
    /// Open-incident counterpart; shares several field names with the request record but adds
    /// assigned_to, category, incident_state and caller_id, and lacks cat_item, request,
    /// request_requested_for and stage.
    /// </summary>
    public class IncidentOpenTicketsResult
    {
        public string assigned_to { get; set; }
        public string category { get; set; }
        public string incident_state { get; set; }
        public string caller_id { get; set; }
        public string short_description { get; set; }
        public string description { get; set; }
        public string company { get; set; }
        public string state { get; set; }
        public string number { get; set; }
        public string sys_created_on { get; set; }
        public string assignment_group { get; set; }
        public string sys_created_by { get; set; }
        public string request_type { get; set; }
    }
    /// <summary>
    /// Open-ticket counterpart of CloseTickets, with the same shadow-property pattern for its
    /// request and incident lists.
    /// </summary>
    public class OpenTickets
    {
        //**********************************************************************************
        #region::openticked
        [JsonIgnore]
        public List<RequestOpenTicketsResult> RequestOpenTicketsResult { get; set; }

        /// <summary>
        /// Binds the RequestOpenTicketsResult key; a single object or an array both end up as a
        /// list.
        /// </summary>
        [JsonProperty(PropertyName = "RequestOpenTicketsResult")]
        public object _requestopenticketstesult
        {
            get
            {
                return this.RequestOpenTicketsResult;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.RequestOpenTicketsResult = jAToken.ToObject<List<RequestOpenTicketsResult>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.RequestOpenTicketsResult = new List<RequestOpenTicketsResult>() { jAToken.ToObject<RequestOpenTicketsResult>() };
                    }
                }
            }
        }

        [JsonIgnore]
        public List<IncidentOpenTicketsResult> IncidentOpenTicketsResult { get; set; }

        [JsonProperty(PropertyName = "IncidentOpenTicketsResult")]
        public object _incidentopenticketsresult
        {
            get
            {
                return this.IncidentOpenTicketsResult;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.IncidentOpenTicketsResult = jAToken.ToObject<List<IncidentOpenTicketsResult>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.IncidentOpenTicketsResult = new List<IncidentOpenTicketsResult>() { jAToken.ToObject<IncidentOpenTicketsResult>() };
                    }
                }
            }
        }
        #endregion
        //**********************************************************************************
    }
    //***************************************************************************************
    public class SNTicketDetaiels
    {
        //************************************************
        #region::CloseTickets	
        [JsonIgnore]
        public List<CloseTickets> CloseTickets { get; set; }

        /// <summary>
        /// Second level of normalization: the CloseTickets key may itself be an array or one
        /// object, and each element is converted to CloseTickets, whose own shadow setters then
        /// normalize the inner lists.
        /// </summary>
        [JsonProperty(PropertyName = "CloseTickets")]
        public object _closeTickets
        {
            get
            {
                return this.CloseTickets;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.CloseTickets = jAToken.ToObject<List<CloseTickets>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.CloseTickets = new List<CloseTickets>() { jAToken.ToObject<CloseTickets>() };
                    }
                }
            }
        }
        #endregion
        //************************************************
        #region::OpenTickets
        [JsonIgnore]
        public List<OpenTickets> OpenTickets { get; set; }

        /// <summary>
        /// Mirrors the CloseTickets shadow property for the OpenTickets key.
        /// </summary>
        [JsonProperty(PropertyName = "OpenTickets")]
        public object _openTickets
        {
            get
            {
                return this.OpenTickets;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.OpenTickets = jAToken.ToObject<List<OpenTickets>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.OpenTickets = new List<OpenTickets>() { jAToken.ToObject<OpenTickets>() };
                    }
                }
            }
        }
        #endregion
        //************************************************
        #region::isVIP
        /// <summary>
        /// it decides whether it is a regular user or a VIP user
        /// </summary>
        public bool isVIP { get; set; }
        #endregion
        //**********************************************

    }
    /// <summary>
    /// Root of the ticket-details response; deserializing into it runs the whole chain of shadow
    /// setters down to the request and incident lists.
    /// </summary>
    public class PlatinumSupportRoot
    {
        public SNTicketDetaiels SNTicketDetaiels { get; set; }
    }
    /// <summary>
    /// Flat shape holding the union of the RequestOpenTicketsResult and IncidentOpenTicketsResult
    /// fields, plus sys_created_on_orderbydate, which no other class here declares; it uses plain
    /// properties with no shadow conversion.
    /// </summary>
    public class CommonClassForOpenAndClosed
    {
        public string cat_item { get; set; }
        public string request_type { get; set; }
        public string assigned_to { get; set; }
        public string category { get; set; }
        public string incident_state { get; set; }
        public string caller_id { get; set; }
        public string short_description { get; set; }
        public string description { get; set; }
        public string company { get; set; }
        public string state { get; set; }
        public string number { get; set; }
        public string sys_created_on { get; set; }
        public string sys_created_on_orderbydate { get; set; }
        public string assignment_group { get; set; }
        public string sys_created_by { get; set; }
        public string request { get; set; }
        public string request_requested_for { get; set; }
        public string stage { get; set; }
    }
}
