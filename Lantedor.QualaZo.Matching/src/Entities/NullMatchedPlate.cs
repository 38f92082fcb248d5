/*
 * Matched plate built with a null first base argument and the given list identity, schema and
 * character set.
 */
namespace Lantedor.QualaZo.Matching.Entities
{
    internal sealed class NullMatchedPlate : MatchedPlate
    {
        public NullMatchedPlate(PlateListIdentity plateListIdentity, PlateListSchema plateListSchema, Lantedor.Matcher.MatcherCharacterSet characterSet) :
            base(null, plateListIdentity, plateListSchema, characterSet)
        {
        }
    }
}
