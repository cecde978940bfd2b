/*
 * Turns image files referenced by a mod into frozen WPF BitmapImage objects. A name starting with
 * '$' is redirected to the game directory as a .dds file. Get_Image_byte then fetches the bytes
 * from the ZIP or folder worker, and Get_Bitmap decodes them with DevIL for DDS or with GDI+
 * otherwise. The bitmap is resized, and ToBitmapImage re-encodes it as PNG into the WPF image.
 * Each failing step falls back to an image read from the application's resources.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Tao.DevIl;

namespace MODManager_v3 {
    public class IMAGE_CONVERTER {
        /// <summary>
        /// Scale factor for both sides of each decoded image. Convert.ToInt32 rounds ties to even,
        /// so 0.5 turns a 256 by 101 image into 128 by 50. Both sides must stay at 1 or more, since
        /// the Bitmap constructor throws on a zero size and the callers do not catch it.
        /// </summary>
        public static double QalityDouble { get; set; } = 1;
        /// <summary>
        /// Serializes DDSDataToBMP, because DevIL keeps one bound current image per process and
        /// parallel decodes would bind, load and delete each other's images.
        /// </summary>
        static object locker = new object();

        /// <summary>
        /// Decodes the resource anew on every call; nothing is cached.
        /// </summary>
        public static BitmapImage GetErrorImage() {
            return ToBitmapImage((new Bitmap(System.Drawing.Image.FromStream(System.Windows.Application.GetResourceStream(new Uri("\\Style\\error.png", UriKind.RelativeOrAbsolute)).Stream))));
        }

        public static BitmapImage GetFailedShowImage() {
            return ToBitmapImage(new Bitmap(System.Drawing.Image.FromStream(System.Windows.Application.GetResourceStream(new Uri("\\RESOURSE\\FailedShow.png", UriKind.RelativeOrAbsolute)).Stream)));
        }

        private static BitmapImage GetNotFoundImage() {
            return ToBitmapImage(new Bitmap(System.Drawing.Image.FromStream(System.Windows.Application.GetResourceStream(new Uri("\\Style\\notFound.png", UriKind.RelativeOrAbsolute)).Stream)));
        }

        /// <summary>
        /// An empty name gives the error image, while a null name throws at StartsWith. Names with
        /// the ordinal prefix "$dataS2" keep only their file name and load unscaled from
        /// RESOURSE\ConfiguratoinImages, so "$dataS2/a/b.png" becomes
        /// "\RESOURSE\ConfiguratoinImages\b.png".
        /// </summary>
        public static BitmapImage Get_ConfiguratoinImages(MOD_MANAGER.MOD_DATA MOD_DATA, string image) {
            if (image != "") {
                if (image.StartsWith("$dataS2", StringComparison.Ordinal)) {
                    return Get_BitmapImage("\\RESOURSE\\ConfiguratoinImages\\" + Path.GetFileName(image));
                }
                return Get_BitmapImage(MOD_DATA, image);
            }
            return GetErrorImage();
        }

        /// <summary>
        /// Loads by URI without scaling or Freeze; if construction throws, the message is logged
        /// and error.png is loaded the same way.
        /// </summary>
        public static BitmapImage Get_BitmapImage(string nameImage) {
            try {
                return new BitmapImage(new Uri(nameImage, UriKind.RelativeOrAbsolute));
            }
            catch (Exception e) {
                GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage(e.Message));
                return new BitmapImage(new Uri("\\Style\\error.png", UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Null or empty names and missing files give the error image, and undecodable bytes give
        /// the FailedShow image. A null from ToBitmapImage is passed on as null.
        /// </summary>
        public static BitmapImage Get_BitmapImage(MOD_MANAGER.MOD_DATA MOD_DATA, string image) {
            if (image != null && image != "") {
                // MOD_DATA is swapped for a DIRECTORY entry rooted at
                // GLOBAL.FarmingSimulator_Directory_, and the name drops the '$' and takes a .dds
                // extension, so "$data/x.png" is looked up as "data/x.dds".
                if (image[0] == '$') {
                    if (GLOBAL.GameFolderMOD_DATA_ != null) {
                        MOD_DATA = new MOD_MANAGER.MOD_DATA { ModTYPE = TYPE.ModTYPE.DIRECTORY, ModPath = GLOBAL.FarmingSimulator_Directory_ };
                        image = Path.ChangeExtension((image.Remove(0, 1)), ".dds");
                    }
                    else {
                        return GetNotFoundImage();
                    }
                }
                // A null ImageByte_ marks a file the workers did not find; it is logged and falls
                // through to the error image.
                var NEW_IMAGE_  = Get_Image_byte(MOD_DATA, image);
                if (NEW_IMAGE_.ImageByte_ != null) {
                    // Both bitmaps can be disposed on return because ToBitmapImage has already
                    // copied the pixels out as PNG.
                    using (Bitmap bitmap = Get_Bitmap(NEW_IMAGE_)) {
                        if (bitmap != null) {
                            int height = Convert.ToInt32(Convert.ToDouble(bitmap.Height) * QalityDouble);
                            int width  = Convert.ToInt32(Convert.ToDouble(bitmap.Width)  * QalityDouble);
                            using (Bitmap scaled = new Bitmap(bitmap, width, height)) return ToBitmapImage(scaled);
                        }
                    }
                    return GetFailedShowImage();
                }
                else {
                    GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage("Image not found:" + image));
                }
            }
            return GetErrorImage();
        }
        /// <summary>
        /// Instance variant that stretches the image to a fixed box, so the aspect ratio is not
        /// kept; its '$' handling and fallbacks match the static overload.
        /// </summary>
        public BitmapImage Get_BitmapImage(MOD_MANAGER.MOD_DATA MOD_DATA, string image, int newWidth, int newHeight) {
            // The box itself is scaled first: 120 by 120 with QalityDouble 0.5 gives 60 by 60.
            newHeight = Convert.ToInt32(Convert.ToDouble(newHeight) * QalityDouble);
            newWidth  = Convert.ToInt32(Convert.ToDouble(newWidth)  * QalityDouble);
            if (image != null && image != "") {
                if (image[0] == '$') {
                    if (GLOBAL.GameFolderMOD_DATA_ != null) {
                        MOD_DATA = new MOD_MANAGER.MOD_DATA { ModTYPE = TYPE.ModTYPE.DIRECTORY, ModPath = GLOBAL.FarmingSimulator_Directory_ };
                        image    = Path.ChangeExtension((image.Remove(0, 1)), ".dds");
                    }
                    else {
                        return GetNotFoundImage();
                    }
                }
                var NEW_IMAGE_  = Get_Image_byte(MOD_DATA, image);
                if (NEW_IMAGE_.ImageByte_ != null) {
                    using (Bitmap bitmap_Source = Get_Bitmap(NEW_IMAGE_)) {
                        if (bitmap_Source != null) {
                            using (Bitmap bitmap = new Bitmap(bitmap_Source, newWidth, newHeight)) {
                                if (bitmap != null) {
                                    return ToBitmapImage(bitmap);
                                }
                            }
                            return GetErrorImage();
                        }
                    }
                    return GetFailedShowImage();
                }
                else {
                    GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage("Image not found:" + image));
                }
            }
            return GetErrorImage();
        }

        public class NEW_IMAGE_byte {
            public string PathImage_ { get; set; }
            /// <summary>
            /// Lower-cased extension, e.g. "a/B.DDS" gives ".dds"; Get_Bitmap switches on it.
            /// PathImage_ must be set first, as GetExtension of null returns null and ToLower then
            /// throws.
            /// </summary>
            public string ImageIdentification_ { get { return Path.GetExtension(PathImage_).ToLower(); } }
            public byte[] ImageByte_ { get; set; }

            /// <summary>
            /// A .dds name in any case becomes .png, and any other name becomes .dds, so "a/b.jpg"
            /// gives "a/b.dds".
            /// </summary>
            public static string ReplaceExtension(string path) {
                string fileName = Path.GetFileName(path);
                if (Path.GetExtension(fileName).ToLower() == ".dds") {
                    return Path.ChangeExtension(path, ".png");
                }
                return Path.ChangeExtension(path, ".dds");
            }
        }

        /// <summary>
        /// Any exception, including a null bitmap, is logged and returns null.
        /// </summary>
        public static BitmapImage ToBitmapImage(Bitmap bitmap) {
            try {
                using (var memory = new MemoryStream()) {
                    bitmap.Save(memory, ImageFormat.Png);
                    // Save leaves the stream at its end, and BitmapImage reads from the current
                    // position.
                    memory.Position = 0;
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource  = memory;
                    // OnLoad decodes everything inside EndInit, which lets the using block dispose
                    // the stream afterwards.
                    bitmapImage.CacheOption   = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    // A frozen image is read-only and usable from threads other than its creator.
                    bitmapImage.Freeze();
                    return bitmapImage;
                }
            }
            catch {
                GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage("ERROR!"));
                return null;
            }
        }

        /// <summary>
        /// Decoder exceptions are logged and give null, as does a failure inside DDSDataToBMP; the
        /// caller shows the FailedShow image for null.
        /// </summary>
        private static Bitmap Get_Bitmap(NEW_IMAGE_byte NEW_IMAGE_) {
            try {
                switch (NEW_IMAGE_.ImageIdentification_) {
                    case ".dds":
                        return DDSDataToBMP(NEW_IMAGE_.ImageByte_);
                    default:
                        // GDI+ reads from the stream for as long as the bitmap lives, so the
                        // stream is left open; a MemoryStream holds nothing that needs disposing.
                        return new Bitmap(new MemoryStream(NEW_IMAGE_.ImageByte_));
                }
            }
            catch (Exception e) {
                GLOBAL.Logger_.Warn(SHARED_FUNCTIONS.LogerMessage(e.Message));
                return null;
            }
        }

        /// <summary>
        /// Only ZIP goes to ZIP_WORKER_; every other ModTYPE, including the DIRECTORY entry built
        /// for '$' names, goes to FILE_WORKER_. A null MOD_DATA throws here uncaught.
        /// </summary>
        public static NEW_IMAGE_byte Get_Image_byte(MOD_MANAGER.MOD_DATA MOD_DATA, string image) {
            if (MOD_DATA.ModTYPE == TYPE.ModTYPE.ZIP) {
                return GLOBAL.ZIP_WORKER_.SearhImage(MOD_DATA.ModPath, image);
            }
            else {
                return GLOBAL.FILE_WORKER_.SearhImage(MOD_DATA.ModPath, image);
            }
        }

        /// <summary>
        /// Generates and binds an id, loads the bytes, reads the size, converts to 8-bit BGRA and
        /// copies the pixels straight into the locked bitmap. Any exception is logged and gives
        /// null.
        /// </summary>
        public static Bitmap DDSDataToBMP(byte[] DDSData) {
            try {
                lock (locker) {
                    int imageID;
                    Il.ilGenImages(1, out imageID);
                    // The id is deleted in finally, also when a corrupt DDS leaves width 0 and the
                    // Bitmap constructor throws.
                    try {
                        Il.ilBindImage(imageID);
                        Il.ilLoadL(Il.IL_DDS, DDSData, DDSData.Length);

                        int width  = Il.ilGetInteger(Il.IL_IMAGE_WIDTH);
                        int height = Il.ilGetInteger(Il.IL_IMAGE_HEIGHT);
                        Rectangle rect = new Rectangle(0, 0, width, height);

                        // Unsigned-byte BGRA is the in-memory order GDI+ uses for Format32bppArgb,
                        // so no per-pixel swap is needed.
                        Il.ilConvertImage(Il.IL_BGRA, Il.IL_UNSIGNED_BYTE);

                        Bitmap bitmap = new Bitmap(width, height);
                        // Bitmap(width, height) is already Format32bppArgb, and at 32 bits per
                        // pixel the stride is exactly width times 4, the packed layout
                        // ilCopyPixels writes.
                        BitmapData bitmapdata = bitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

                        Il.ilCopyPixels(0, 0, 0, Il.ilGetInteger(Il.IL_IMAGE_WIDTH), Il.ilGetInteger(Il.IL_IMAGE_HEIGHT), 1, Il.IL_BGRA, Il.IL_UNSIGNED_BYTE, bitmapdata.Scan0);

                        bitmap.UnlockBits(bitmapdata);
                        return bitmap;
                    }
                    finally {
                        Il.ilDeleteImages(1, ref imageID);
                    }
                }
            }
            catch (Exception) {
                GLOBAL.Logger_.Error("Il.ilLoadL - cannot be processed");
                return null;
            }
        }

        public class MOD_IMAGE_ITEM {
            public MOD_IMAGE_ITEM(MOD_MANAGER.MOD_DATA MOD_DATA, string ImageName_) {
                ImageName = ImageName_;
                // A 120 by 120 box before QalityDouble; ImageLogo is null when ToBitmapImage
                // fails.
                ImageLogo = GLOBAL.IMAGE_CONVERTER_.Get_BitmapImage(MOD_DATA, ImageName_, 120, 120);
            }
            public string ImageName { get; set; }
            public System.Windows.Media.ImageSource ImageLogo { get; set; }
        }
    }
}
