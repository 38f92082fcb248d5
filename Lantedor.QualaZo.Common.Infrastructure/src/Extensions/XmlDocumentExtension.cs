/*
 * Extends XmlDocument with SaveAtomically, which hands the path, temporary-file extension and the
 * document's Save method to FileManager.CreateOrUpdateFileAtomically.
 */
using System.Xml;
using Lantedor.IO;

namespace Lantedor.QualaZo.Common.Infrastructure.Extensions
{
    public static class XmlDocumentExtension
    {
        public static void SaveAtomically(this XmlDocument document, string filename, string temporaryFilenameExtension = ".new.tmp")
        {
            FileManager.CreateOrUpdateFileAtomically(filename, temporaryFilenameExtension, document.Save);
        }
    }
}
