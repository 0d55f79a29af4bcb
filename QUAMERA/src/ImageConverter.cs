/*
 * Moves images between byte arrays and System.Drawing images, and shrinks an image to fit a box,
 * re-encoded as JPEG at a given quality.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace QUAMERA
{
    public static class ImageConverter
    {
        /// <summary>
        /// The stream is left open because an image built by Image.FromStream needs its stream for
        /// as long as the image lives.
        /// </summary>
        public static Image bytesToImage(byte[] bytes)
        { return Image.FromStream(new MemoryStream(bytes)); }

        /// <summary>
        /// L'image réduite pour tenir dans size, proportions gardées, puis enregistrée en JPEG à la qualité donnée.
        /// </summary>
        public static Bitmap reduceToJpeg(Image image, Size size, int quality)
        {
            // The ratio is capped at 1, so images are only shrunk and never enlarged. For example,
            // 400x400 into a 200x200 box gives 0.5 and 200x200, while 50x50 gives min(4,4), capped
            // to 1, and stays 50x50.
            double ratio = Math.Min(1, Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height));
            // Math.Max(1, …) keeps each side at least one pixel when a very thin image would round
            // down to zero.
            using (Bitmap reduite = new Bitmap(image, Math.Max(1, (int)(image.Width * ratio)), Math.Max(1, (int)(image.Height * ratio))))
            {
                ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
                EncoderParameters parametres = new EncoderParameters(1);
                parametres.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                MemoryStream ms = new MemoryStream();
                reduite.Save(ms, jpeg, parametres);
                // The stream is rewound so the new Bitmap decodes from the first byte. It is not
                // disposed because the bitmap goes on reading from it.
                ms.Position = 0;
                return new Bitmap(ms);
            }
        }

        public static byte[] imageToBytes(Image image)
        {
            MemoryStream ms = new MemoryStream();
            // The image is saved in its own RawFormat, so the bytes keep the encoding the image
            // was loaded with.
            image.Save(ms, image.RawFormat);
            return ms.ToArray();
        }
    }
}
