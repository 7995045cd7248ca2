/*
 * Holds a temporary pass QR result (id, image as text, success flag and message) and a temporary
 * PIN with its request date and numeric offset.
 */
using System;

namespace JalveTo.Models
{
    public class TempPassQRDetails
    {
        public string QRCodeID { get; set; }
        public string QRCodeImage { get; set; }
        public bool Successflag { get; set; }
        public string Message { get; set; }
    }

    public class TempPinInfo
    {
        public string TempPin { get; set; }
        public DateTime RequestedDate { get; set; }
        public Double OffsetTime { get; set; }
    }
}
