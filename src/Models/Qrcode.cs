/*
 * Pairs a QR code's identifier with the raw bytes of its image.
 */
namespace JalveTo.Models
{
    public class Qrcode
    {
        public string QrCodeId { get; set; }
        public byte[] QrCodeImage { get; set; }
    }
}
