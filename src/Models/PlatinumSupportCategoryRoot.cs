/*
 * Models the support-category lookup response: PlatinumSupportCategoryRoot holds a
 * CategoryGroupInfoResp with two lists, category groups and locations. Each list is read through
 * an object-typed shadow property, so the service may send either an array or a single object and
 * callers still get a list. A missing or null key leaves the list null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace JalveTo.Models
{
    public class CategoryGroupInfo
    {
        public int REQUEST_CATEGORY_ID { get; set; }
        public string CATEGORY_DESCRIPTION { get; set; }
        public string CATEGORY_CODE { get; set; }
        public string REQUEST_CATEGORY_DESC { get; set; }
        public string IS_REQ_INC { get; set; }
        public string GROUP_ICON { get; set; }
    }
    public class LocationInfo
    {
        public int LOCATION_ID { get; set; }
        public string LOCATION_NAME { get; set; }
    }

    public class CategoryGroupInfoResp
    {
        // ************************************************
        #region::CategoryGroupInfo
        [JsonIgnore]
        public List<CategoryGroupInfo> CategoryGroupInfo { get; set; }

        /// <summary>
        /// Json.NET binds the CategoryGroupInfo key here; the typed list is JsonIgnore'd, so it is
        /// neither read nor written twice.
        /// </summary>
        [JsonProperty(PropertyName = "CategoryGroupInfo")]
        public object _categoryGroupInfo
        {
            get
            {
                return this.CategoryGroupInfo;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        // A JSON array, even an empty one, replaces the list outright.
                        this.CategoryGroupInfo = jAToken.ToObject<List<CategoryGroupInfo>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        // A single group object becomes a list with Count 1.
                        this.CategoryGroupInfo = new List<CategoryGroupInfo>() { jAToken.ToObject<CategoryGroupInfo>() };
                    }
                }
            }
        }
        #endregion
        //*************************************************
        #region::LocationInfo
        [JsonIgnore]
        public List<LocationInfo> LocationInfo { get; set; }

        /// <summary>
        /// Same array-or-object handling for the LocationInfo key; values of other kinds are
        /// ignored and leave the list as it was.
        /// </summary>
        [JsonProperty(PropertyName = "LocationInfo")]
        public object _locationInfo
        {
            get
            {
                return this.LocationInfo;
            }
            set
            {
                if (value is JToken)
                {
                    JToken jAToken = value as JToken;
                    if (jAToken.Type == JTokenType.Array)
                    {
                        this.LocationInfo = jAToken.ToObject<List<LocationInfo>>();
                    }
                    else if (jAToken.Type == JTokenType.Object)
                    {
                        this.LocationInfo = new List<LocationInfo>() { jAToken.ToObject<LocationInfo>() };
                    }
                }
            }
        }
        #endregion
        //**************************************************
    }
    /// <summary>
    /// Root for deserializing the category response.
    /// </summary>
    public class PlatinumSupportCategoryRoot
    {
        public CategoryGroupInfoResp CategoryGroupInfoResp { get; set; }
    }
}
