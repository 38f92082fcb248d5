/*
 * Turns image enum values into pack URIs that point at PNG files inside this assembly, and loads
 * and caches those pictures as frozen bitmaps. GetImageSource is the main path: it checks the
 * IsEnabled switch, builds the URI string with GetImageUriString, then, under a lock on the shared
 * cache, either returns the stored bitmap or loads one through LoadImageSourceSafe, freezes it and
 * stores it. The cache is keyed by URI string and is only ever added to. The two message-box
 * helpers turn a Windows Forms icon into a LargeImage or SmallImage value that can then be passed
 * to GetImageSource.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Lantedor.QualaZo.Resource.Images
{
    /// <summary>
    /// Image provider - gets image
    /// </summary>
    public static class ImageProvider
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static ImageProvider()
        {
            // Builds one TextBlock the first time the class is used and throws it away; every
            // exception from that is swallowed, so this static constructor never makes type
            // initialization fail.
            try
            {
                //Safe fail in VS viewer if the assembly contain code directly inside the dll
                var tb = new System.Windows.Controls.TextBlock();
                tb = null;
            }
            catch (InvalidOperationException) 
            { 
                //Dont Care
            }
            catch (Exception) 
            { 
                //Continue
            }            
        }

        /// <summary>
        /// Image Cache
        /// </summary>
        private static readonly Dictionary<string, BitmapImage> ImageCache = new Dictionary<string, BitmapImage>();
        /// <summary>
        /// Process-wide switch, true by default, read and written without a lock; only
        /// GetImageSource looks at it.
        /// </summary>
        private static bool s_isEnabled = true;


        public static bool IsEnabled
        {
            get { return s_isEnabled; }
            set { s_isEnabled = value; }
        }


        /// <summary>
        /// Gets the image source.
        /// </summary>
        /// <param name="e">The image enumeration.</param>
        /// <returns></returns>
        /// <example>
        /// img.Source = ImageProvider.GetImageSource(DatabaseImage.PlateReaderZone);
        /// </example>
        public static BitmapImage GetImageSource(Enum e)
        {
            // When disabled, null comes back before any URI is built and the cache is left
            // untouched; GetImageUri and GetImageUriString still work.
            if(!s_isEnabled)
            {
                return null;
            }

            // Called outside the try below, so the ArgumentException from GetImageUriString
            // reaches the caller, while a None value yields null here and therefore a null image.
            var imageUriString = GetImageUriString(e);
            if (String.IsNullOrEmpty(imageUriString))
            {
                return null;
            }

            try
            {
                BitmapImage imageSource;
                // One lock covers both the lookup and the load, so two threads asking for the same
                // picture load it only once; other callers wait while a bitmap is being loaded.
                lock (ImageCache)
                {
                    if (!ImageCache.TryGetValue(imageUriString, out imageSource))
                    {
                        imageSource = LoadImageSourceSafe( new Uri(imageUriString, UriKind.RelativeOrAbsolute) );

                        // The same cached instance is handed to every caller on any thread, and a
                        // frozen WPF bitmap can be read from threads other than the one that
                        // created it.
                        if (imageSource.CanFreeze)
                        {
                            imageSource.Freeze();
                        }

                        // Reached only after a successful load, so a failed load stores nothing,
                        // the catch below turns it into null, and the next call tries again.
                        ImageCache.Add(imageUriString, imageSource);
                    }    
                }
           
                return imageSource;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Gets the uri of the image by giving an image enumeration as parameter
        /// </summary>
        /// <param name="e">The Enumeration.</param>
        /// <returns>The Uri</returns>
        /// <example>
        /// var imgUri = ImageProvider.GetImageUri(DatabaseImage.PlateReaderZone);
        /// </example>
        public static Uri GetImageUri(Enum e)
        {
            var imageUriString = GetImageUriString(e);
            if (!String.IsNullOrEmpty(imageUriString))
            {
                return new Uri(imageUriString, UriKind.RelativeOrAbsolute);
            }
            return null;
        }

        /// <summary>
        /// Gets the image URI string from the passed enum
        /// </summary>
        /// <param name="e">The enum</param>
        /// <returns>The URI String</returns>
        /// <example>
        /// var imgUri = ImageProvider.GetImageUriString(DatabaseImage.PlateReaderZone);
        /// </example>
        public static string GetImageUriString(Enum e)
        {
            // Matches the member name case-insensitively and runs before the assembly check, so a
            // None member of any enum, from any assembly, gives null instead of an exception; a
            // null e throws NullReferenceException here.
            if (e.ToString().Equals("None", StringComparison.OrdinalIgnoreCase))
            {
                //No image
                return null;
            }

            if (e.GetType().Assembly != typeof(ImageProvider).Assembly)
            {
                throw new ArgumentException("Argument e should be a member of assembly " + typeof(ImageProvider).Assembly.FullName + ".");
            }

            var image = e.GetType().Name;
            const string module = "Image";
            if (!image.EndsWith(module, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Argument e is type " + image + ". It should be named ...Image.");
            }

            // The folder is the type name cut at the first "Image": LargeImage.Warning gives
            // "Large", so the result is the pack URI ending in "Component/Large/Warning.png".
            image = image.Substring(0, image.IndexOf(module, StringComparison.OrdinalIgnoreCase));
            return "pack://application:,,,/Lantedor.QualaZo.Resource.Images;Component/" + image + "/" + e + ".png";
        }

        /// <summary>
        /// Gets the large image from the passed messagebox icon enum.
        /// </summary>
        /// <param name="e">The message box icon enum.</param>
        /// <returns>The large image</returns>
        /// <example>
        ///  icon.Source = ImageProvider.GetImageSource(ImageProvider.GetLargeImage(MessageBoxIcon.Error));
        /// </example>
        public static LargeImage GetLargeImage(System.Windows.Forms.MessageBoxIcon e)
        {
            // MessageBoxIcon.Error and Stop share Hand's value, Warning shares Exclamation's and
            // Information shares Asterisk's, so those aliases land on the same cases; None and any
            // other value map to None, which GetImageSource turns into null.
            switch (e)
            {
                case System.Windows.Forms.MessageBoxIcon.Asterisk:
                    return LargeImage.Information;
                case System.Windows.Forms.MessageBoxIcon.Hand:
                    return LargeImage.CriticalError;
                case System.Windows.Forms.MessageBoxIcon.Exclamation:
                    return LargeImage.Warning;
                case System.Windows.Forms.MessageBoxIcon.Question:
                    return LargeImage.Question;
                default:
                    return LargeImage.None;
            }
        }

        /// <summary>
        /// Gets the small image from the passed messagebox icon enum.
        /// </summary>
        /// <param name="e">The message box icon enum.</param>
        /// <returns>The small image</returns>
        /// <example>
        ///  icon.Source = ImageProvider.GetImageSource(ImageProvider.GetSmallImage(MessageBoxIcon.Error));
        /// </example>
        public static SmallImage GetSmallImage(System.Windows.Forms.MessageBoxIcon e)
        {
            switch (e)
            {
                case System.Windows.Forms.MessageBoxIcon.Asterisk:
                    return SmallImage.Information;
                case System.Windows.Forms.MessageBoxIcon.Hand:
                    return SmallImage.CriticalError;
                case System.Windows.Forms.MessageBoxIcon.Exclamation:
                    return SmallImage.Warning;
                case System.Windows.Forms.MessageBoxIcon.Question:
                    return SmallImage.Question;
                default:
                    return SmallImage.None;
            }
        }


        /// <summary>
        /// Load images through multiple dlls can have threading issues with WPF dispatcher.
        /// This helper method will lock on the UI thread if required.
        /// </summary>
        /// <param name="uri">Image URI</param>
        /// <returns>Loaded Bitmap</returns>
        public static BitmapImage LoadImageSourceSafe(Uri uri)
        {
            BitmapImage bitmapImage = null;

            // Only pack URIs are considered for the lock; any other scheme goes straight to the
            // plain constructor below.
            if (uri.Scheme == PackUriHelper.UriSchemePack)
            {
                //We could be in an environment where Application.Current is null (unit test for example)
                var currentApp = Application.Current;
                if(currentApp != null)
                {
                    // Dispatcher.CurrentDispatcher is the dispatcher tied to the calling thread,
                    // so this is true only on the application's own dispatcher thread.
                    bool isOnMainThread = currentApp.Dispatcher == System.Windows.Threading.Dispatcher.CurrentDispatcher;
                    if (!isOnMainThread)
                    {
                        //Need to manage thread conflict caused by dynamic loading of external modules - GCORE-4424
                        //        App module is referenced by multiple satelite assemblies. Dynamic loading order can corrupt WPF pixelFormat definition.
                        var host = uri.Host;
                        if (!string.IsNullOrEmpty(host) && host.StartsWith("application"))
                        {
                            //No need to lock if the image is not loaded from an external assembly
                            var dictionary = Application.Current.Resources;
                            if (((System.Collections.ICollection)dictionary).SyncRoot != null)
                            {
                                // Off that thread, and only for application-hosted pack URIs, the
                                // bitmap is built while holding the SyncRoot of the application's
                                // resource dictionary, so such loads happen one at a time.
                                lock (((System.Collections.ICollection)dictionary).SyncRoot)
                                {
                                    bitmapImage = new BitmapImage(uri);
                                }
                            }
                        }
                    }
                }    
            }

            // Covers every case that skipped the locked path: no Application, the UI thread, a
            // non-pack URI, or a host not starting with "application".
            if (bitmapImage == null)
            {
                bitmapImage = new BitmapImage(uri);
            }

            return bitmapImage;
        }
    }
}
