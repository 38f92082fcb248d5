using System;

namespace Lantedor.QualaZo.Common.Infrastructure.Attributes
{
    /// <summary>
    /// Names the contract under which a service class is known to the service registry.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class KnownServiceAttribute : Attribute
    {
        public KnownServiceAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }
}
