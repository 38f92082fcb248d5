// Stand-in for NVelocity (NVelocity.App): the engine that creates the configured template loaders
// and parses the templates they find.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Commons.Collections;
using NVelocity.Runtime;
using NVelocity.Runtime.Resource.Loader;

namespace NVelocity.App
{
    public class VelocityEngine
    {
        private readonly List<ResourceLoader> _loaders = new List<ResourceLoader>();
        private Encoding _encoding = Encoding.UTF8;

        public void Init(ExtendedProperties settings)
        {
            _loaders.Clear();
            string names = settings.GetString(RuntimeConstants.RESOURCE_LOADER, "");
            foreach (string name in names.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string loaderName = name.Trim();
                string className = settings.GetString(loaderName + RuntimeConstants.RESOURCE_LOADER_CLASS_SUFFIX);
                Type loaderType = Type.GetType(className, true);
                var loader = (ResourceLoader)Activator.CreateInstance(loaderType);
                loader.Init(settings, loaderName);
                _loaders.Add(loader);
            }
            _encoding = Encoding.GetEncoding(settings.GetString(RuntimeConstants.INPUT_ENCODING, "UTF-8"));
        }

        /// <summary>
        /// The first loader that has the template wins; none throws FileNotFoundException.
        /// </summary>
        public Template GetTemplate(string name)
        {
            foreach (ResourceLoader loader in _loaders)
            {
                Stream stream = loader.GetResourceStream(name);
                if (stream != null)
                {
                    using (var reader = new StreamReader(stream, _encoding))
                    {
                        return new Template(name, reader.ReadToEnd());
                    }
                }
            }
            throw new FileNotFoundException("Template '" + name + "' not found by any resource loader", name);
        }
    }
}
