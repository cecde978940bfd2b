// Stand-in for Tao.DevIl's Il (a binding of the native DevIL image library, which is not served):
// only the members MODManager_v3 calls. DDS data is decoded by the Pfim package and kept as
// 32-bit B, G, R, A pixels, the one layout the program asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Tao.DevIl
{
    public static class Il
    {
        public const int IL_DDS = 0x0437;
        public const int IL_IMAGE_WIDTH = 0x0DE4;
        public const int IL_IMAGE_HEIGHT = 0x0DE5;
        public const int IL_BGRA = 0x80E1;
        public const int IL_UNSIGNED_BYTE = 0x1401;

        private class IMAGE
        {
            public int Width;
            public int Height;
            public byte[] Bgra = new byte[0];
        }

        private static readonly object locker = new object();
        private static readonly Dictionary<int, IMAGE> images = new Dictionary<int, IMAGE>();
        private static int nextId = 1;
        [ThreadStatic] private static int bound;

        public static void ilGenImages(int num, out int images_)
        {
            lock (locker)
            {
                images_ = nextId;
                for (int i = 0; i < num; i++)
                    images[nextId++] = new IMAGE();
            }
        }

        public static void ilBindImage(int image)
        {
            bound = image;
        }

        public static void ilDeleteImages(int num, ref int images_)
        {
            lock (locker)
            {
                for (int i = 0; i < num; i++)
                    images.Remove(images_ + i);
            }
        }

        /// <summary>
        /// When no image is bound, this stub throws, unlike native DevIL, which records an error
        /// code and returns instead.
        /// </summary>
        private static IMAGE Current()
        {
            lock (locker)
            {
                if (!images.TryGetValue(bound, out IMAGE image))
                    throw new InvalidOperationException("No image is bound.");
                return image;
            }
        }

        /// <summary>Decodes a DDS held in memory into the bound image; false when it can't.</summary>
        public static bool ilLoadL(int type, byte[] lump, int size)
        {
            // Only DDS is decoded here; DevIL also reads many other formats and can detect the
            // type itself.
            if (type != IL_DDS)
                return false;
            IMAGE image = Current();
            try
            {
                using (var dds = Pfim.Pfim.FromStream(new MemoryStream(lump, 0, size)))
                {
                    image.Bgra = ToBgra(dds);
                    image.Width = dds.Width;
                    image.Height = dds.Height;
                }
                return true;
            }
            catch (Exception)
            {
                image.Bgra = new byte[0];
                image.Width = image.Height = 0;
                return false;
            }
        }

        public static int ilGetInteger(int mode)
        {
            switch (mode)
            {
                case IL_IMAGE_WIDTH: return Current().Width;
                case IL_IMAGE_HEIGHT: return Current().Height;
                // Any other query gives 0 here, while DevIL answers many more.
                default: return 0;
            }
        }

        /// <summary>The image is always held as B, G, R, A bytes: only that target is accepted.</summary>
        public static bool ilConvertImage(int destFormat, int destType)
        {
            // Nothing is converted in this stub: it reports success only when asked for the BGRA
            // bytes it already holds, whereas DevIL converts to other formats and types.
            Current();
            return destFormat == IL_BGRA && destType == IL_UNSIGNED_BYTE;
        }

        /// <summary>Copies a block of the bound image, row after row, to data; returns the bytes written.</summary>
        public static int ilCopyPixels(int xOff, int yOff, int zOff, int width, int height, int depth, int format, int type, IntPtr data)
        {
            IMAGE image = Current();
            // Other formats or types copy nothing and give 0 here; DevIL converts the pixels on
            // the way out.
            if (format != IL_BGRA || type != IL_UNSIGNED_BYTE || zOff != 0 || depth != 1
                || xOff < 0 || yOff < 0 || xOff + width > image.Width || yOff + height > image.Height)
                return 0;
            for (int y = 0; y < height; y++)
                Marshal.Copy(image.Bgra, ((yOff + y) * image.Width + xOff) * 4, data + y * width * 4, width * 4);
            return width * height * 4;
        }

        private static byte[] ToBgra(Pfim.IImage dds)
        {
            int w = dds.Width, h = dds.Height;
            byte[] src = dds.Data, bgra = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int o = (y * w + x) * 4;
                    int s = y * dds.Stride + x * dds.BitsPerPixel / 8;
                    switch (dds.Format)
                    {
                        case Pfim.ImageFormat.Rgba32:
                            Array.Copy(src, s, bgra, o, 4);
                            break;
                        case Pfim.ImageFormat.Rgb24:
                            Array.Copy(src, s, bgra, o, 3);
                            bgra[o + 3] = 255;
                            break;
                        case Pfim.ImageFormat.Rgb8:
                            bgra[o] = bgra[o + 1] = bgra[o + 2] = src[s];
                            bgra[o + 3] = 255;
                            break;
                        default:
                            Unpack16(src[s] | src[s + 1] << 8, dds.Format, bgra, o);
                            break;
                    }
                }
            }
            return bgra;
        }

        private static void Unpack16(int v, Pfim.ImageFormat format, byte[] bgra, int o)
        {
            switch (format)
            {
                case Pfim.ImageFormat.R5g6b5:
                    bgra[o] = (byte)((v & 0x1F) * 255 / 31);
                    bgra[o + 1] = (byte)((v >> 5 & 0x3F) * 255 / 63);
                    bgra[o + 2] = (byte)((v >> 11 & 0x1F) * 255 / 31);
                    bgra[o + 3] = 255;
                    break;
                case Pfim.ImageFormat.R5g5b5:
                case Pfim.ImageFormat.R5g5b5a1:
                    bgra[o] = (byte)((v & 0x1F) * 255 / 31);
                    bgra[o + 1] = (byte)((v >> 5 & 0x1F) * 255 / 31);
                    bgra[o + 2] = (byte)((v >> 10 & 0x1F) * 255 / 31);
                    bgra[o + 3] = format == Pfim.ImageFormat.R5g5b5 || (v & 0x8000) != 0 ? (byte)255 : (byte)0;
                    break;
                case Pfim.ImageFormat.Rgba16:
                    bgra[o] = (byte)((v & 0xF) * 17);
                    bgra[o + 1] = (byte)((v >> 4 & 0xF) * 17);
                    bgra[o + 2] = (byte)((v >> 8 & 0xF) * 17);
                    bgra[o + 3] = (byte)((v >> 12 & 0xF) * 17);
                    break;
                default:
                    throw new NotSupportedException(format.ToString());
            }
        }
    }
}
