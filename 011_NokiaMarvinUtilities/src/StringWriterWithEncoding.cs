namespace Nokia.Marvin.Utilities
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Special StringWriter wiith special encoding
    /// </summary>
    public class StringWriterWithEncoding : StringWriter
    {
        /// <summary>
        /// StringWriter normally reports UTF-16. This value changes only the reported encoding,
        /// such as the one an XmlWriter declares; the text is still held in memory as a .NET
        /// string.
        /// </summary>
        private Encoding encoding;

        /// <summary>
        /// Initializes an Instance of StringWriterWithEncoding
        /// </summary>
        /// <param name="encoding">String Encoding</param>
        public StringWriterWithEncoding(Encoding encoding)
        {
            this.encoding = encoding;
        }

        /// <summary>
        /// Gets the encoding.
        /// </summary>
        /// <value>The encoding.</value>
        public override Encoding Encoding
        {
            get { return this.encoding; }
        }
    }
}
