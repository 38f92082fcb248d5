/*
 * Compares two schemas field by field, and Update uses it to decide whether another schema brings
 * changes. Audio path, color, encryption type, covert flag, name, privacy override and priority
 * are compared directly, and the text parser through TextParserEqualityComparer; UseWildcards and
 * PlateListType are not compared.
 */
using System.Collections.Generic;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Entities
{
    internal sealed class PlateListSchemaEqualityComparer : EqualityComparer<PlateListSchema>
    {
        public override bool Equals(PlateListSchema x, PlateListSchema y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x is null || y is null)
            {
                return false;
            }

            if (x.AudioPath != y.AudioPath)
            {
                return false;
            }

            if (x.Color != y.Color)
            {
                return false;
            }

            if (x.EncryptionType != y.EncryptionType)
            {
                return false;
            }

            if (x.IsCovert != y.IsCovert)
            {
                return false;
            }

            // string.Equals is ordinal and case-sensitive, so names that differ only in case count
            // as different.
            if (string.Equals(x.Name, y.Name) == false)
            {
                return false;
            }

            if (x.OverridePrivacy != y.OverridePrivacy)
            {
                return false;
            }

            if (x.Priority != y.Priority)
            {
                return false;
            }


            var textParserComparer = new TextParserEqualityComparer();
            if (!textParserComparer.Equals(x.TextParser, y.TextParser))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode(PlateListSchema obj)
        {
            if (obj is null)
            {
                return 0;
            }

            // Only name and priority feed the hash; both take part in Equals, so equal schemas
            // always get equal hashes.
            return (obj.Name ?? string.Empty).GetHashCode() ^ obj.Priority.GetHashCode();
        }
    }
}
