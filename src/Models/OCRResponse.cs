/*
 * Models the scan answer as nested objects, data then fields, each recognised value wrapped in its
 * own object under value; a field the service leaves out stays null.
 */
using JalveTo.Models.Generics;

namespace JalveTo.Models
{
    /// <summary>
    /// What the receipt scan service reads from an image: one field object per recognised value.
    /// </summary>
    public class OCRResponse : ServiceResponseObject<OCRResponse>
    {
        public OCRData data { get; set; }
    }

    public class OCRData
    {
        public OCRFields fields { get; set; }
    }

    public class OCRFields
    {
        public OCRField billingdate { get; set; }
        /// <summary>
        /// Only the total is numeric; an amount object without a value reads as 0.
        /// </summary>
        public OCRAmountField totalbillamount { get; set; }
        public OCRField category { get; set; }
        public OCRField merchantname { get; set; }
        public OCRField locale { get; set; }
        public OCRField currency { get; set; }
        public OCRField currencyiso { get; set; }
    }

    public class OCRField
    {
        public string value { get; set; }
    }

    public class OCRAmountField
    {
        public double value { get; set; }
    }
}
