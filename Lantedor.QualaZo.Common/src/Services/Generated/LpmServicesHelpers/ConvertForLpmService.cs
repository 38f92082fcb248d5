/*
 * Maps the text parsing model types (parser, attributes and translations) to their generated
 * service proxy counterparts and back, through overloaded Convert extension methods. Each level
 * converts its children by calling the overload for the child type. Going to the proxy keeps null
 * collections as null, while going back to the model replaces null with empty collections. A round
 * trip can therefore turn null into empty. The camera orientation helpers convert enums by numeric
 * value.
 */
using System;
using System.Linq;
using Lantedor.Matcher.Strategies.Simple;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Attribute = Lantedor.QualaZo.Common.Services.GeneratedProxy.Attribute;
using Translation = Lantedor.QualaZo.Common.Services.GeneratedProxy.Translation;
using CameraOrientationType = Lantedor.QualaZo.Common.Services.GeneratedProxy.CameraOrientationType;

namespace Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers
{
    public static class ConvertForLpmService
    {
        #region Convert to Service Compatible

        public static Attribute Convert(this Matcher.Strategies.Simple.Attribute attribute)
        {
            // A null Translations collection stays null in the proxy.
            return new Attribute
            {
                DateFormat = attribute.DateFormat,
                DefaultValue = attribute.DefaultValue,
                IsMandatory = attribute.IsMandatory,
                Key = attribute.Key,
                Length = attribute.Length,
                Start = attribute.Start,
                Translations = attribute.Translations == null ? null : Convert(attribute.Translations)
            };
        }

        public static Matcher.Strategies.Simple.Attribute Convert(this Attribute attribute)
        {
            return new Matcher.Strategies.Simple.Attribute
            {
                DateFormat = attribute.DateFormat,
                DefaultValue = attribute.DefaultValue,
                IsMandatory = attribute.IsMandatory,
                Key = attribute.Key,
                Length = attribute.Length,
                Start = attribute.Start,
                Translations = attribute.Translations == null ? null : Convert(attribute.Translations)
            };
        }

        public static AttributeCollection Convert(this Attribute[] attributes)
        {
            // A null array yields an empty AttributeCollection rather than null.
            var attributeCollection = new AttributeCollection();
            if (attributes == null)
                return attributeCollection;
            foreach(var attribute in attributes.ToList())
            {
                attributeCollection.Add(Convert(attribute));
            }

            return attributeCollection;
        }

        public static Attribute[] Convert(this AttributeCollection attributes)
        {
            // Select(Convert) binds to the overload that takes a model attribute, and the proxy
            // attributes keep their order.
            return attributes.Select(Convert).ToArray();
        }

        public static Services.GeneratedProxy.TextParser Convert(this Matcher.Strategies.Simple.TextParser textParser)
        {
            // The proxy holds its data in fields whose names end in k__BackingField, and they are
            // set directly here. CommentsFilter is copied into a new array.
            return new Services.GeneratedProxy.TextParser
            {
                AttributeDelimiterk__BackingField = textParser.AttributeDelimiter,
                Attributesk__BackingField = textParser.Attributes == null ? null : Convert(textParser.Attributes),
                CommentsFilterk__BackingField = textParser.CommentsFilter == null ? null : textParser.CommentsFilter.ToArray()
            };
        }

        public static Translation Convert(this Matcher.Strategies.Simple.Translation translation)
        {
            return new Translation
            {
                m_from = translation.From,
                m_to = translation.To
            };
        }

        public static Translation[] Convert(this TranslationCollection attributes)
        {
            return attributes.Select(Convert).ToArray();
        }

        #endregion

        #region Convert to Model compatible

        public static Matcher.Strategies.Simple.TextParser Convert(this Services.GeneratedProxy.TextParser textParser)
        {
            // Null proxy fields become an empty AttributeCollection and an empty comment filter
            // list, so a parser built here never holds null collections.
            return new Matcher.Strategies.Simple.TextParser
            {
                AttributeDelimiter = textParser.AttributeDelimiterk__BackingField,
                Attributes = (textParser.Attributesk__BackingField == null) ? new AttributeCollection() : Convert(textParser.Attributesk__BackingField),
                CommentsFilter = (textParser.CommentsFilterk__BackingField == null) ? new System.Collections.Generic.List<string>() : textParser.CommentsFilterk__BackingField.ToList()
            };
        }

        public static Matcher.Strategies.Simple.Translation Convert(this Translation translation)
        {
            return new Matcher.Strategies.Simple.Translation
            {
                From = translation.m_from,
                To = translation.m_to
            };
        }

        public static TranslationCollection Convert(this Translation[] translations)
        {
            var translationCollection = new TranslationCollection();
            // Null input gives an empty TranslationCollection, matching the attribute array
            // conversion.
            if (translations == null)
                return translationCollection;
            foreach (var translation in translations.ToList())
            {
                translationCollection.Add(Convert(translation));
            }

            return translationCollection;
        }

        #endregion

        public static CameraOrientationType ConvertEnum(this Common.Enumerations.CameraOrientationType cameraOrientation)
        {
            // Enum.ToObject keeps the underlying number, not the name. A common value of 2 becomes
            // the proxy member whose value is 2, or an unnamed value if there is none, and no
            // exception is thrown.
            return (CameraOrientationType)Enum.ToObject(typeof(CameraOrientationType), cameraOrientation);
        }

        /// <summary>
        /// Converts a Dictionary'string, Enumerations.CameraOrientationType' to a Dictionnary'string, GeneratedProxy.CameraOrientationType'
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, CameraOrientationType> ConvertEnums(this System.Collections.Generic.Dictionary<string, Common.Enumerations.CameraOrientationType> cameraOrientations)
        {
            // Keys are kept and each value goes through ConvertEnum. The new dictionary uses the
            // default string comparer, and a null dictionary makes ToDictionary throw
            // ArgumentNullException.
            return cameraOrientations.ToDictionary(entry => entry.Key, entry => entry.Value.ConvertEnum());
        }
    }
}
