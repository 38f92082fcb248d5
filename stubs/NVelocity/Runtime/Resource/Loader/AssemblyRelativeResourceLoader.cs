// Stand-in for NVelocity (NVelocity.Runtime.Resource.Loader): loads templates from the embedded
// resources of the assembly named by "<name>.resource.loader.assembly", as "<prefix>.<template>".
using System.IO;
using System.Reflection;
using Commons.Collections;

namespace NVelocity.Runtime.Resource.Loader
{
    public class AssemblyRelativeResourceLoader : ResourceLoader
    {
        private Assembly _assembly;
        private string _prefix;

        public override void Init(ExtendedProperties settings, string loaderName)
        {
            _assembly = Assembly.Load(settings.GetString(loaderName + ".resource.loader.assembly"));
            _prefix = settings.GetString(loaderName + ".resource.loader.prefix", "");
        }

        public override Stream GetResourceStream(string templateName)
        {
            string resName = _prefix.Length == 0 ? templateName : _prefix + "." + templateName;
            return _assembly.GetManifestResourceStream(resName);
        }
    }
}
