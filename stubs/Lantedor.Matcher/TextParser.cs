// Stand-in for the maker's Lantedor.Matcher.Strategies.Simple text parser settings: how a hotlist
// or permit file line is cut into attributes (delimiter, fixed-position fields, translations).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.Matcher.Strategies.Simple
{
    [Serializable]
    public partial class Translation
    {
        public string From { get; set; }

        public string To { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as Translation;
            return other != null && other.From == From && other.To == To;
        }

        public override int GetHashCode()
        {
            return (From ?? string.Empty).GetHashCode() ^ (To ?? string.Empty).GetHashCode();
        }
    }

    [Serializable]
    public partial class TranslationCollection : List<Translation>
    {
    }

    [Serializable]
    public partial class Attribute
    {
        public string Key { get; set; }

        public string DefaultValue { get; set; }

        public string DateFormat { get; set; }

        public bool IsMandatory { get; set; }

        public uint Start { get; set; }

        public uint Length { get; set; }

        public TranslationCollection Translations { get; set; }

        public Attribute Clone()
        {
            var clone = (Attribute)MemberwiseClone();
            if (Translations != null)
            {
                clone.Translations = new TranslationCollection();
                clone.Translations.AddRange(Translations.Select(t => new Translation { From = t.From, To = t.To }));
            }
            return clone;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Attribute;
            return other != null && other.Key == Key && other.DefaultValue == DefaultValue && other.DateFormat == DateFormat
                   && other.IsMandatory == IsMandatory && other.Start == Start && other.Length == Length
                   && (other.Translations ?? new TranslationCollection()).SequenceEqual(Translations ?? new TranslationCollection());
        }

        public override int GetHashCode()
        {
            return (Key ?? string.Empty).GetHashCode() ^ (int)Start ^ ((int)Length << 8);
        }
    }

    [Serializable]
    public partial class AttributeCollection : List<Attribute>
    {
    }

    [Serializable]
    public partial class TextParser : ICloneable
    {
        public TextParser()
        {
            AttributeDelimiter = ",";
            Attributes = new AttributeCollection();
            CommentsFilter = new List<string>();
        }

        public string AttributeDelimiter { get; set; }

        public AttributeCollection Attributes { get; set; }

        public List<string> CommentsFilter { get; set; }

        /// <summary>Default layout of a hotlist line: plate, state, category.</summary>
        public void CreateDefaultHotlistAttributes()
        {
            Attributes = new AttributeCollection
            {
                new Attribute { Key = "PlateNumber", IsMandatory = true },
                new Attribute { Key = "PlateState" },
                new Attribute { Key = "Category" }
            };
        }

        /// <summary>Default layout of a permit line: plate, state, permit number, valid from and to.</summary>
        public void CreateDefaultPermitAttributes()
        {
            Attributes = new AttributeCollection
            {
                new Attribute { Key = "PlateNumber", IsMandatory = true },
                new Attribute { Key = "PlateState" },
                new Attribute { Key = "PermitNumber" },
                new Attribute { Key = "EffectiveDate" },
                new Attribute { Key = "ExpiryDate" }
            };
        }

        public object Clone()
        {
            var clone = new TextParser { AttributeDelimiter = AttributeDelimiter };
            if (Attributes != null)
                clone.Attributes.AddRange(Attributes.Select(a => a.Clone()));
            else
                clone.Attributes = null;
            clone.CommentsFilter = CommentsFilter != null ? new List<string>(CommentsFilter) : null;
            return clone;
        }

        public override bool Equals(object obj)
        {
            var other = obj as TextParser;
            return other != null && other.AttributeDelimiter == AttributeDelimiter
                   && (other.Attributes ?? new AttributeCollection()).SequenceEqual(Attributes ?? new AttributeCollection())
                   && (other.CommentsFilter ?? new List<string>()).SequenceEqual(CommentsFilter ?? new List<string>());
        }

        public override int GetHashCode()
        {
            return (AttributeDelimiter ?? string.Empty).GetHashCode() ^ (Attributes != null ? Attributes.Count : 0);
        }
    }
}
