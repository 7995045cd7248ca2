/*
 * Builds a thumbnail of an image for a VmtPhoto. The stream is decoded to an Android Bitmap,
 * scaled to fit a box 240 wide by 260 high, PNG-encoded and stored as base64 along with both the
 * original and the resized sizes. An image under 85 wide or 115 high gets only its original size
 * and no base64. Any failure, including a stream that does not decode, yields an empty VmtPhoto.
 */
using System;
using Android.Graphics;
using JalveTo.Models.VMTRequest;

namespace JalveTo.Helper
{
    class ImageMeter
    {
        public static VmtPhoto GetImageSize(System.IO.Stream ImgStream, string fileName)
        {
            VmtPhoto vmtphoto = new VmtPhoto();
            try
            {
                Bitmap image = BitmapFactory.DecodeStream(ImgStream);

                int actualHeight = image.Height;
                int actualWidth = image.Width;
                if (actualHeight < 115 || actualWidth < 85)
                {
                    vmtphoto.Width = actualWidth;
                    vmtphoto.Height = actualHeight;
                    return vmtphoto;
                }
                decimal ratio = (decimal)actualWidth / (decimal)actualHeight;
                int new_height;
                int new_width;
                // Landscape 1000x500 has ratio 2, giving width 240 and height 120; portrait
                // 600x1200 has ratio 0.5, giving height 260 and width 130; a 500x500 square takes
                // the else branch, so height is 260 and width is clamped from 260 to 240, giving
                // 240x260.
                if (actualWidth > actualHeight)
                {
                    new_width = 240;
                    new_height = (int)(new_width / ratio);
                    if (new_height > 260)
                    {
                        new_height = 260;
                    }
                }
                else
                {
                    new_height = 260;
                    new_width = (int)(ratio * new_height);
                    if (new_width > 240)
                    {
                        new_width = 240;
                    }
                }
                Bitmap resizedImage = Bitmap.CreateScaledBitmap(image, new_width,
                      new_height, false);
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                resizedImage.Compress(Bitmap.CompressFormat.Png, 100, stream);

                string base64String = "";
                base64String = Convert.ToBase64String(stream.ToArray());
                vmtphoto = new VmtPhoto();
                vmtphoto.Height = actualHeight;
                vmtphoto.Width = actualWidth;
                vmtphoto.ResizedWidth = new_width;
                vmtphoto.ResizedHeight = new_height;
                vmtphoto.Base64 = base64String;
            }

            catch (Exception)
            {
                vmtphoto = new VmtPhoto();
            }

            return vmtphoto;
        }
    }
}
