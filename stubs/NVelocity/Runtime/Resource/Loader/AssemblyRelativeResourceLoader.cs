// Stand-in for NVelocity (NVelocity.Runtime.Resource.Loader): loads templates from the embedded
// resources of the assembly named by "<name>.resource.loader.assembly", as "<prefix>.<template>".
using System.IO;
using System.Reflection;
using Commons.Collections;

namespace NVelocity.Runtime.Resource.Loader
{
    public class AssemblyRelativeResourceLoader
    {
        private Assembly _assembly;
        private string _prefix;

        public void Init(ExtendedProperties settings, string loaderName)
        {
            _assembly = Assembly.Load(settings.GetString(loaderName + ".resource.loader.assembly"));
            _prefix = settings.GetString(loaderName + ".resource.loader.prefix");
        }

        /// <summary>
        /// Null when the assembly does not hold the template.
        /// </summary>
        public Stream GetResourceStream(string templateName)
        {
            return _assembly.GetManifestResourceStream(_prefix + "." + templateName);
        }
    }
}
