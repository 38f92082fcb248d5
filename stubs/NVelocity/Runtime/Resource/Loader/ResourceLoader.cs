// Stand-in for NVelocity (NVelocity.Runtime.Resource.Loader): the base of the template loaders
// the engine creates from the "<name>.resource.loader.class" setting.
using System.IO;
using Commons.Collections;

namespace NVelocity.Runtime.Resource.Loader
{
    public abstract class ResourceLoader
    {
        /// <summary>
        /// settings hold every engine setting; this loader's own keys start with "<loaderName>.resource.loader.".
        /// </summary>
        public abstract void Init(ExtendedProperties settings, string loaderName);

        /// <summary>
        /// Null when this loader does not have the template.
        /// </summary>
        public abstract Stream GetResourceStream(string templateName);
    }
}
