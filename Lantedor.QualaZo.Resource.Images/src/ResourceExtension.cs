/*
 * Markup extension that, given an image enum value as its key, supplies the cached bitmap from
 * ImageProvider.GetImageSource as the property value. A key that is not an enum gives null, and a
 * XamlParseException during the lookup gives the string "?" instead. AddEllipsis, StringFormat and
 * the module name are stored but not read by ProvideValue.
 */
using System;
using System.Reflection;
using System.Windows.Markup;

namespace Lantedor.QualaZo.Resource.Images
{
    /// <summary>
    /// ResourceExtension values.
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ResourceExtension : MarkupExtension
    {
        /// <summary>
        /// Gets or sets a value indicating whether an ellipsis will be added to the string
        /// </summary>
        /// <value><c>true</c> if the ellispsis must be added; otherwise, <c>false</c>.</value>
        public bool AddEllipsis { get; set; }

        /// <summary>
        /// Gets or sets the format to apply to the string
        /// </summary>
        /// <value>The string format.</value>
        public string StringFormat { get; set; }

        /// <summary>
        /// The module in which to find the string
        /// </summary>
        /// <value>The module name.</value>
        private readonly string m_module = "l";

        /// <summary>
        /// The module key.
        /// </summary>
        /// <value>The key.</value>
        private readonly object m_key;


        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceExtension"/> class.
        /// </summary>
        public ResourceExtension(object key)
        {
            m_key = key;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceExtension"/> class.
        /// </summary>
        public ResourceExtension(object key, string module)
        {
            m_key = key;
            m_module = module;

            if (!String.IsNullOrEmpty(m_module))
            {
                // Keeps only the first character, lower-cased, so "Patroller" becomes "p"; a null
                // or empty module is kept as given.
                m_module = m_module.ToLower()[0].ToString();
            }
        }

        #region MarkupExtension Members

        /// <summary>
        /// When implemented in a derived class, returns an object that is set as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            try
            {
                // ArgumentException from GetImageUriString, for an enum from another assembly or
                // one whose type name does not end in "Image", is not caught here and leaves this
                // method.
                if(m_key is Enum)
                {
                    return ImageProvider.GetImageSource((Enum)m_key);
                }                
            }
            catch(XamlParseException)
            {
                // In cases of Expression blend, design view or anything else that does not use
                // the custom images, the parser will throw an excetion. It's useless to spend time
                // fixing the non-problem of not being able to merge the resource dictionaries in
                // these cases. So, might as well could send back something neutral.
                //
                return "?";
            }

            // Reached for a null key or any key that is not an enum.
            return null;
        }
        #endregion
    }
}
