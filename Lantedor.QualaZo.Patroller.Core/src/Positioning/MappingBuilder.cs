using System;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.Mapping.Interface;
using Lantedor.Reflection;

namespace Lantedor.QualaZo.Patroller.Core.Positioning
{
    /// <summary>
    /// Tool class that build mapping objects out of plugins.
    /// </summary>
    public static class MappingBuilder
    {
        #region Fields
        /// <summary>
        /// Shared by both builders, so after the first creation failure of either a map engine or a
        /// geodecoder, later failures of either kind return null without posting another error.
        /// </summary>
        private static bool s_errorPosted;
        #endregion

        #region Public methods

        /// <summary>
        /// Builds a map engine from the plug-in declared for the given mapping type.
        /// </summary>
        /// <param name="mappingType">Mapping type.</param>
        /// <returns>Appropriate IMapEngine plug-in instance, or null if not found.</returns>
        public static IMapEngine BuildMapEngine(MappingType mappingType)
        {
            var mapEngines = PluginsProvider.EnumeratePlugins<IMapEngine>();
            // The warning does not end the method; the empty loop below falls through to return
            // null.
            if (mapEngines.Count == 0)
            {
                MessageManager.This.PostWarning("Map Engine", "No IMapEngine plug-in found. Won't load '" + mappingType + "' maps.");
            }
            foreach (Type mapEngineType in mapEngines)
            {
                MappingTypeAttribute[] attributes = (MappingTypeAttribute[])mapEngineType.GetCustomAttributes(typeof(MappingTypeAttribute), false);
                // A plug-in must carry exactly one MappingTypeAttribute; types with none or
                // several are skipped, and the first match in enumeration order wins.
                if (attributes.Length == 1 && attributes[0].Type == mappingType)
                {
                    try
                    {
                        // The "as" cast yields null rather than throwing if the plug-in type does
                        // not implement IMapEngine, and that null is returned without any message.
                        return (Activator.CreateInstance(mapEngineType) as IMapEngine);
                    }
                    catch (Exception e)
                    {
                        // Only the first failure across both builders is reported; the flag is
                        // never reset, so repeated attempts stay silent.
                        if (!s_errorPosted)
                        {
                            MessageManager.This.PostError("Map Engine", "Failed creating MapEngine", e);
                            s_errorPosted = true;
                        }
                        return null;
                    }
                }
            }

            // Also reached when plug-ins exist but none declares this mapping type, with no
            // message posted.
            return null;
        }

        /// <summary>
        /// Builds the geodecoder if required.
        /// </summary>
        /// <param name="mappingMethod">Mapping method.</param>
        /// <returns>Appropriate IMapGeodecoder plug-in instance, or null if not needed.</returns>
        public static IMapGeodecoder BuildGeodecoder(MappingMethodType mappingMethod)
        {
            switch (mappingMethod)
            {
                // SmartNode mapping needs no geodecoder, so null here is the expected result, not
                // a failure.
                case MappingMethodType.SmartNode:
                    return null;
                case MappingMethodType.CalveRix:
                    var mapGeodecoders = PluginsProvider.EnumeratePlugins<IMapGeodecoder>();
                    if (mapGeodecoders.Count == 0)
                    {
                        MessageManager.This.PostWarning("Map Engine", "No CalveRix plug-in defined. Won't create MapGeodecoder.");
                    }
                    foreach (Type mapGeodecodeType in mapGeodecoders)
                    {
                        MappingTypeAttribute[] attributes = (MappingTypeAttribute[])mapGeodecodeType.GetCustomAttributes(typeof(MappingTypeAttribute), false);
                        // The geodecoder is always matched on the CalveRix mapping type, regardless
                        // of how the method was called.
                        if (attributes.Length == 1 && attributes[0].Type == MappingType.CalveRix)
                        {
                            try
                            {
                                return (Activator.CreateInstance(mapGeodecodeType) as IMapGeodecoder);
                            }
                            catch (Exception e)
                            {
                                if (!s_errorPosted)
                                {
                                    MessageManager.This.PostError("Map Engine", "Failed creating MapGeodecoder", e);
                                    s_errorPosted = true;
                                }
                                return null;
                            }
                        }
                    }
                    // No matching CalveRix plug-in falls through to return null silently.
                    break;
                default:
                    MessageManager.This.PostWarning("Map Engine", string.Format("Unknown mapping type: {0}", mappingMethod));
                    break;
            }

            return null;
        } 
        #endregion
    }
}
