/*
 * Models the detail response for one cash advance. The root holds a collection with a single
 * review row, a list of attachment results and a list of attachment file names. Both list wrappers
 * take the JSON value through an object-typed property and turn an array or a lone object into a
 * List. EmpPhoto gives the photo text or, when it is empty, CommonSettings.anonymousImage.
 */
using System;
using Newtonsoft.Json;

namespace JalveTo.Models
{
    /// <summary>
    /// Cash Advance select class
    /// </summary>
    public class SelectCashAdvanceReviewOutput
    {
        public string EMPLOYEE_EMAIL { get; set; }

        public string CURRENCY_CD { get; set; }

        public string ADVANCE_ID { get; set; }

        public string RESUBMISSION_DATE { get; set; }

        public string NAME_DISPLAY { get; set; }

        public string COMMENTS { get; set; }

        public string TOTAL_AMT { get; set; }

        public string MONETARY_AMOUNT { get; set; }

        public string t0_TOTAL_AMT { get; set; }

        public string EMP_HOME_PROJECT { get; set; }

        public string CREATION_DATE { get; set; }

        public string LINE_NBR { get; set; }

        public string ADVANCE_STATUS { get; set; }

        public string EMPLOYEE_DESIGNATION { get; set; }

        public string EMPLOYEE_PHOTO { get; set; }

        public string SUBMISSION_DATE { get; set; }

        public string BUSINESS_UNIT { get; set; }

        public string EMP_ID { get; set; }

        public string PROJECT_ID { get; set; }

        public string ADVANCE_NAME { get; set; }

        public string EMPLID { get; set; }

        public string APPROVER_ID { get; set; }

        public string BUSINESS_PURPOSE { get; set; }

        public string DESCR { get; set; }

        public string EMPLOYEE_PHONE { get; set; }

        /// <summary>
        /// Falls back to CommonSettings.anonymousImage only when EMPLOYEE_PHOTO equals the empty
        /// string. A null photo is not equal to "", so it is returned as null.
        /// </summary>
        [JsonIgnore]
        public string EmpPhoto
        {

            get
            {

                if (EMPLOYEE_PHOTO != "")
                {
                    return EMPLOYEE_PHOTO;
                }
                else
                {
                    return CommonSettings.anonymousImage;
                }
            }
        }
    }

    public class CashAdvanceFileOut
    {
        public string result { get; set; }
        public string ATTACHSYSFILENAME { get; set; }
    }

    public class CashAdvanceCollection
    {
        /// <summary>
        /// Ignored by JSON; it is set through _CashAdvanceFileOut so that a lone object and an
        /// array both end up as a List.
        /// </summary>
        [JsonIgnore]
        public System.Collections.Generic.List<CashAdvanceFileOut> CashAdvanceFileOut { get; set; }

        /// <summary>
        /// The JSON value comes in as a JToken. An array maps straight to the list, an object
        /// becomes a one-item list, and any other token kind leaves the list unchanged.
        /// </summary>
        [JsonProperty("CashAdvanceFileOut")]
        public object _CashAdvanceFileOut
        {
            get
            {
                return CashAdvanceFileOut;
            }
            set
            {
                if (value is Newtonsoft.Json.Linq.JToken)
                {
                    Newtonsoft.Json.Linq.JToken val = (Newtonsoft.Json.Linq.JToken)value;
                    if (val.Type == Newtonsoft.Json.Linq.JTokenType.Array)
                    {
                        CashAdvanceFileOut = val.ToObject<System.Collections.Generic.List<CashAdvanceFileOut>>();
                    }
                    else if (val.Type == Newtonsoft.Json.Linq.JTokenType.Object)
                    {
                        System.Collections.Generic.List<CashAdvanceFileOut> TempList = new System.Collections.Generic.List<CashAdvanceFileOut>();
                        CashAdvanceFileOut objCashAdvanceFileOut = val.ToObject<CashAdvanceFileOut>();
                        TempList.Add(objCashAdvanceFileOut);
                        CashAdvanceFileOut = TempList;
                    }
                }

            }
        }
    }

    public class GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput
    {
        public string ATTACHSYSFILENAME { get; set; }
    }

    public class GetFileNameCashAdvanceUSF_ADV_ATT_RECOutputCollection
    {
        /// <summary>
        /// Unlike the other wrappers, this setter also accepts a List that is already typed,
        /// assigning it directly when set from code.
        /// </summary>
        [JsonProperty("GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput")]
        public object _GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput
        {
            get
            {
                return GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput;
            }
            set
            {
                if (value is System.Collections.Generic.List<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput>)
                {
                    GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput = (System.Collections.Generic.List<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput>)value;
                }
                else if (value is Newtonsoft.Json.Linq.JToken)
                {
                    Newtonsoft.Json.Linq.JToken val = (Newtonsoft.Json.Linq.JToken)value;
                    // It first tries to read the token as a list. When that throws, as it does for
                    // a single JSON object, the catch reads one item and wraps it in a one-item
                    // list. An exception from that second read is not caught.
                    try
                    {
                        GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput = val.ToObject<System.Collections.Generic.List<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput>>();
                    }
                    catch (Exception)
                    {
                        System.Collections.Generic.List<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput> TempList = new System.Collections.Generic.List<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput>();
                        GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput objGetFileNameCashAdvanceUSF_ADV_ATT_RECOutput = val.ToObject<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput>();
                        TempList.Add(objGetFileNameCashAdvanceUSF_ADV_ATT_RECOutput);
                        GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput = TempList;
                    }
                }
            }
        }

        /// <summary>
        /// The typed list read by callers. It is ignored by JSON and filled only through the
        /// object-typed property above.
        /// </summary>
        [JsonIgnore]
        public System.Collections.Generic.List<GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput> GetFileNameCashAdvanceUSF_ADV_ATT_RECOutput { get; set; }
    }


    /// <summary>
    /// SelectCashAdvanceReviewOutput is a single object rather than a list, so the payload has to
    /// carry exactly one review row in that place.
    /// </summary>
    public class SelectCashAdvanceReviewOutputCollection
    {
        public SelectCashAdvanceReviewOutput SelectCashAdvanceReviewOutput { get; set; }

        public CashAdvanceCollection CashAdvanceCollection { get; set; }

        public GetFileNameCashAdvanceUSF_ADV_ATT_RECOutputCollection GetFileNameCashAdvanceUSF_ADV_ATT_RECOutputCollection { get; set; }
    }



    /// <summary>
    /// The top-level shape that the whole detail response is read into.
    /// </summary>
    public class CashAdvanceDetailsRootObject
    {
        public SelectCashAdvanceReviewOutputCollection SelectCashAdvanceReviewOutputCollection { get; set; }
    }
}
