using System;

namespace Lantedor.QualaZo.Common.Infrastructure.Attributes
{
    /// <summary>
    /// Gives the order in which a service is initialized; lower values first (see <see cref="InitializeOrder"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class InitializingAttribute : Attribute
    {
        public InitializingAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }
}
