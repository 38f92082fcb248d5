// Stand-in for Spring.NET (Spring.Core): the [Required] marker on a property that the object definition must set.
using System;

namespace Spring.Objects.Factory.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class RequiredAttribute : Attribute
    {
    }
}
