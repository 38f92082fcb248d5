/*
 * Maps LargeImage and PatrollerImage values to pack URIs of the form "Component/Large/Warning.png"
 * or "Component/Patroller/Mute.png" in this assembly. SupportedImageEnumerationTypes lists exactly
 * the two enums GetImageUriString handles, as a new list on every read.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Lantedor.QualaZo.Resource.Images
{
    public sealed class ResourceProvider
    {
        #region ICvsResourceProvider Members

        public IList<Type> SupportedImageEnumerationTypes
        {
            get
            {
                var supportedTypes = new List<Type>();
                supportedTypes.Add(typeof(LargeImage));
                supportedTypes.Add(typeof(PatrollerImage));
                return supportedTypes;
            }
        }

        public string GetImageUriString(System.Enum e)
        {
            if (e is LargeImage){ return GetLargeImage(e); }
            if (e is PatrollerImage){ return GetPatrollerImage(e); }

            // Any other enum, or null, gives an empty string; unlike ImageProvider, a None member
            // is not special-cased and maps to ".../None.png".
            return string.Empty;
        }

        #endregion

        #region Private Methods

        private static string GetLargeImage(Enum e)
        {
            var result = "pack://application:,,,/Lantedor.QualaZo.Resource.Images;Component/Large/";
            result += e;
            result += ".png";
            return result;
        }

        private static string GetPatrollerImage(Enum e)
        {
            var result = "pack://application:,,,/Lantedor.QualaZo.Resource.Images;Component/Patroller/";
            result += e;
            result += ".png";
            return result;
        }

        #endregion
    }
}
