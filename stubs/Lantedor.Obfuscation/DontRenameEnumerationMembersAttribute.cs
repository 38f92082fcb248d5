// Stand-in for the maker's Lantedor.Obfuscation: a marker telling the obfuscator to keep an
// enumeration's member names (they are stored or shown as text). It has no effect here.
using System;

namespace Lantedor.Obfuscation
{
    [AttributeUsage(AttributeTargets.Enum)]
    public sealed class DontRenameEnumerationMembersAttribute : Attribute
    {
    }
}
