// Stand-in for the maker's Lantedor.Matcher library: the character sets (scripts) a plate can be
// written in. Flags, so a plate mixing scripts carries several; Full and All are every set at once.
using System;

namespace Lantedor.Matcher
{
    [Flags]
    public enum MatcherCharacterSet
    {
        None = 0,
        Latin = 1,
        Cyrillic = 2,
        Thai = 4,
        Full = Latin | Cyrillic | Thai,
        All = Full
    }
}
