/*
 * Bundles what is needed to build a matcher for one plate list: the file path, the schema's text
 * parser, the list id, whether the file is encrypted and whether to use the simple matcher. All
 * values are fixed at construction.
 */
using System;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.Entities
{
    sealed class MatcherCreationContext
    {
        public bool IsEncrypted { get; private set; }

        public TextParser Parser { get; private set; }

        public string PlateListFile { get; private set; }

        public Guid PlateListId { get; private set; }

        public bool UseSimpleMatcher { get; private set; }

        public MatcherCreationContext(string plateListFile, PlateListSchema schema, Guid plateListId, bool useSimpleMatcher)
        {
            PlateListFile = plateListFile;
            Parser = schema.TextParser;
            PlateListId = plateListId;
            // Any encryption type other than None counts as encrypted, so an Xor schema yields
            // true.
            IsEncrypted = schema.EncryptionType != EncryptionType.None;
            UseSimpleMatcher = useSimpleMatcher;
        }
    }
}
