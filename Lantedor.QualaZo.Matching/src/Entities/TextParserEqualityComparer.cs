using System;
using System.Collections.Generic;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Provides a mechanism for comparing text parsers.
    /// </summary>
    internal sealed class TextParserEqualityComparer : EqualityComparer<TextParser>
    {
        /// <summary>
        /// Determines whether two text parsers are equal ; reference or primitive values.
        /// </summary>
        /// <param name="x">A text parser to compare.</param>
        /// <param name="y">A text parser to compare to x.</param>
        /// <returns>True if the two text parsers are considered equal; otherwise, false.</returns>
        public override bool Equals(TextParser x, TextParser y)
        {
            // Also covers both null, which counts as equal.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            if (!String.Equals(x.AttributeDelimiter, y.AttributeDelimiter, StringComparison.Ordinal))
            {
                return false;
            }

            if (x.Attributes.Count != y.Attributes.Count)
            {
                return false;
            }

            // Attribute order matters: the same attributes in a different order make the parsers
            // unequal.
            for (int i = 0; i < x.Attributes.Count; i++)
            {
                if (!x.Attributes[i].Equals(y.Attributes[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the hash code for the specific object.
        /// </summary>
        /// <param name="obj">The object to retrieve the hash code from.</param>
        public override int GetHashCode(TextParser obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Hashes only the delimiter and attribute count, a subset of what Equals compares, so
            // equal parsers always hash alike; parsers differing only in attribute contents
            // collide.
            var hash = obj.AttributeDelimiter == null ? 0 : StringComparer.Ordinal.GetHashCode(obj.AttributeDelimiter);
            return obj.Attributes == null ? hash : hash ^ obj.Attributes.Count;
        }
    }
}
