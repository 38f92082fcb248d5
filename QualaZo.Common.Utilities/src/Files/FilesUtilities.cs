/*
 * Recognises image files by extension, offers the same extension list as a file-dialog filter, and
 * clears the read-only flag on a file. s_imageExtensions is shared by GetImagePaths and
 * ImageExtensionsFilter, so adding an entry changes both.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace QualaZo.Common.Utilities.Files
{
    public class FilesUtilities
    {
        /// <summary>
        /// Entries must be lowercase with a leading dot, because GetImagePaths lowercases each
        /// file's extension before looking it up here.
        /// </summary>
        public static readonly List<string> s_imageExtensions = new List<string> { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".pgm" };
        /// <summary>
        /// A missing file is skipped silently. Setting Normal clears every other attribute as well,
        /// such as Hidden or Archive, not only ReadOnly.
        /// </summary>
        public static void RemoveReadOnlyAttribute(string file)
        {
            if (!File.Exists(file))
              return;

            if ((File.GetAttributes(file) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
               File.SetAttributes(file, FileAttributes.Normal);
            }
        }

        /// <summary>
        /// Builds the two halves of a Windows Forms filter joined by '|': a caption listing "*.jpg,
        /// *.jpeg, ..." and the pattern list "*.jpg;*.jpeg;...", which is what the dialog actually
        /// matches on.
        /// </summary>
        public static string ImageExtensionsFilter
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // For readability show each image type separately.
                sb.Append("Image files (");
                // The separator starts empty and is set after the first item, so it appears only
                // between entries.
                string separator = "";
                foreach (var extension in s_imageExtensions)
                {
                    sb.Append(separator);
                    sb.Append("*");
                    sb.Append(extension);
                    separator = ", ";
                }
                sb.Append(")|");

                // As in the begining of the filter 
                // mention all the possible extensions. 
                separator = "";
                foreach (var extension in s_imageExtensions)
                {
                    sb.Append(separator);
                    sb.Append("*");
                    sb.Append(extension);
                    separator = ";";
                }
                return sb.ToString();
            }
        }

        public static List<string> GetImagePaths(string directory)
        {
            List<string> listImagePaths = new List<string>();
            // Only files directly inside the folder are listed; subfolders are not searched, and a
            // folder that does not exist makes GetFiles throw.
            string[] filePaths = Directory.GetFiles(directory);
            foreach (string filePath in filePaths)
            {
                string extension = Path.GetExtension(filePath);
                if (extension != null)
                {
                    // Lowercasing makes "PHOTO.JPG" match ".jpg"; a file without an extension
                    // never matches.
                    extension = extension.ToLowerInvariant();
                    if (s_imageExtensions.Contains(extension))
                    {
                        listImagePaths.Add(filePath);
                    }
                }
            }
            return listImagePaths;
        }
    }
}
