/*
 * Writes plate list entries to an existing file as UTF-8 text, one entry per line, through a
 * BinaryWriter. Subclasses override WriteEntry to change how each entry is encoded.
 */
using System;
using System.IO;
using System.Text;

namespace Lantedor.QualaZo.Matching.IO
{
    internal class PlateListTextWriter : IPlateListWriter
    {
        protected static readonly Encoding Encoding = Encoding.UTF8;
        private readonly FileStream m_stream;

        protected bool Disposed { get; private set; }

        protected BinaryWriter Writer { get; private set; }

        public PlateListTextWriter(string filename)
        {
            // FileMode.Open requires the file to exist already, as the temporary file from
            // Path.GetTempFileName does. Writing starts at offset zero.
            m_stream = new FileStream(filename, FileMode.Open, FileAccess.Write);
            Writer = new BinaryWriter(m_stream);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (Disposed)
            {
                return;
            }

            // The flag is set before flushing, so a repeat Dispose returns even if the flush
            // threw. Close in the finally block runs whether or not Flush succeeds.
            Disposed = true;

            if (disposing)
            {
                try
                {
                    Writer.Flush();
                }
                finally
                {
                    Writer.Close();
                }
            }
        }

        public virtual void WriteEntry(string entry)
        {
            Byte[] bytes = Encoding.GetBytes(entry + Environment.NewLine);

            Writer.Write(bytes, 0, bytes.Length);
        }
    }
}
