/*
 * Adds a Clone extension for a proxy Attribute. It copies the attribute's plain fields and clones
 * each of its translations into a new array.
 */
using System.Collections.Generic;
using System.Linq;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;

namespace Lantedor.QualaZo.Common.Services.Generated.LpmServicesHelpers
{
    public static class AttributeHelper
    {
        public static Attribute Clone(this Attribute attribute)
        {
            var clone = new Attribute
            {
                DefaultValue = attribute.DefaultValue,
                Key = attribute.Key,
                Length = attribute.Length,
                Start = attribute.Start,
                DateFormat = attribute.DateFormat,
                IsMandatory = attribute.IsMandatory
            };

            foreach (var translation in attribute.Translations ?? Enumerable.Empty<Translation>())
            {
                // The array is rebuilt on every pass: the current contents are copied to a list,
                // one cloned translation is appended, and the list is written back. After n
                // translations the clone holds n clones in source order.
                var translations = clone.Translations == null ? new List<Translation>() : clone.Translations.ToList();
                translations.Add(translation.Clone());

                clone.Translations = translations.ToArray();
            }

            return clone;
        }
    }
}
