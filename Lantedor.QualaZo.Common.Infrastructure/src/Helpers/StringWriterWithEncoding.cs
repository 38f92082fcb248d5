using System;
using System.IO;
using System.Text;

namespace Lantedor.QualaZo.Common.Infrastructure.Helpers
{
    /// <summary>
    /// StringWriter subclass that allows to specify the encoding to use.
    /// </summary>
    public class StringWriterWithEncoding : StringWriter
    {
        /// <summary>
        /// Specifies the encoding in which the output is written.
        /// </summary>
        public override Encoding Encoding { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringWriterWithEncoding"/> class.
        /// </summary>
        /// <param name="encoding">The <see cref="Encoding"/> in which the output is written.</param>
        public StringWriterWithEncoding(Encoding encoding = null)
        {
            // StringWriter reports UTF-16 by default; overriding Encoding changes only what is
            // reported, for example in the XML declaration written by an XmlWriter, and not how
            // characters are stored.
            Encoding = encoding ?? base.Encoding;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringWriterWithEncoding"/> class with the specified format provider.
        /// </summary>
        /// <param name="formatProvider">An <see cref="IFormatProvider"/> object that controls formatting.</param>
        /// <param name="encoding">The <see cref="Encoding"/> in which the output is written.</param>
        public StringWriterWithEncoding(IFormatProvider formatProvider, Encoding encoding = null) : base(formatProvider)
        {
            // A null encoding falls back to the base writer's encoding, the same in every
            // constructor.
            Encoding = encoding ?? base.Encoding;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringWriterWithEncoding"/> class that writes to the specified <see cref="StringBuilder"/>.
        /// </summary>
        /// <param name="sb">The <see cref="StringBuilder"/> to which to write.</param>
        /// <param name="encoding">The <see cref="Encoding"/> in which the output is written.</param>
        public StringWriterWithEncoding(StringBuilder sb, Encoding encoding = null) : base(sb)
        {
            // Output is appended to the caller's builder, so the builder owns the text after
            // disposal.
            Encoding = encoding ?? base.Encoding;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringWriterWithEncoding"/> class that writes to the specified <see cref="StringBuilder"/> and has the specified format provider.
        /// </summary>
        /// <param name="sb">The <see cref="StringBuilder"/> to which to write.</param>
        /// <param name="formatProvider">An <see cref="IFormatProvider"/> object that controls formatting.</param>
        /// <param name="encoding">The <see cref="Encoding"/> in which the output is written.</param>
        public StringWriterWithEncoding(StringBuilder sb, IFormatProvider formatProvider, Encoding encoding = null) : base(sb, formatProvider)
        {
            // Same fallback rule as the other constructors.
            Encoding = encoding ?? base.Encoding;
        }
    }
}
