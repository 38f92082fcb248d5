// Stand-in for NVelocity (NVelocity.Runtime): the setting names the engine reads from ExtendedProperties.
namespace NVelocity.Runtime
{
    public static class RuntimeConstants
    {
        /// <summary>
        /// Comma-separated loader names; each name N is configured by "N.resource.loader.*" keys.
        /// </summary>
        public const string RESOURCE_LOADER = "resource.loader";
        public const string RESOURCE_LOADER_CLASS_SUFFIX = ".resource.loader.class";
        public const string INPUT_ENCODING = "input.encoding";
    }
}
