// Stand-in for the Android SDK's Android.Graphics bitmaps, as Helper/ImageMeter uses them to size a
// visitor's photo: decode a stream, scale it, and write it as PNG or JPEG. The pixels are SkiaSharp's.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap
    {
        public enum CompressFormat
        {
            Png,
            Jpeg
        }

        readonly SKBitmap bitmap;

        internal Bitmap(SKBitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public int Width => bitmap.Width;

        public int Height => bitmap.Height;

        public static Bitmap CreateScaledBitmap(Bitmap source, int width, int height, bool filter)
        {
            return new Bitmap(source.bitmap.Resize(new SKImageInfo(width, height), filter ? SKFilterQuality.Medium : SKFilterQuality.None));
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            return bitmap.Encode(stream, format == CompressFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, quality);
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Null when the stream holds no image it can read, as on a phone.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            var bitmap = SKBitmap.Decode(stream);
            return bitmap == null ? null : new Bitmap(bitmap);
        }
    }
}
