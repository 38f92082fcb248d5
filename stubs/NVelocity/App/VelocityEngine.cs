// Stand-in for NVelocity (NVelocity.App): the engine that creates the template loader named by
// the "resource.loader" setting and parses the templates it finds.
using System;
using System.IO;
using System.Text;
using Commons.Collections;
using NVelocity.Runtime.Resource.Loader;

namespace NVelocity.App
{
    public class VelocityEngine
    {
        private AssemblyRelativeResourceLoader _loader;

        public void Init(ExtendedProperties settings)
        {
            string loaderName = settings.GetString("resource.loader");
            Type loaderType = Type.GetType(settings.GetString(loaderName + ".resource.loader.class"), true);
            _loader = (AssemblyRelativeResourceLoader)Activator.CreateInstance(loaderType);
            _loader.Init(settings, loaderName);
        }

        public Template GetTemplate(string name)
        {
            Stream stream = _loader.GetResourceStream(name);
            if (stream == null)
            {
                throw new FileNotFoundException("Template '" + name + "' not found", name);
            }
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return new Template(reader.ReadToEnd());
            }
        }
    }
}
