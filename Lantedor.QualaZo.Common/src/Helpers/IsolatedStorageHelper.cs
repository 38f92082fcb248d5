/*
 * Reads and writes a single text file, named at construction, in the current user's isolated store
 * for the assembly.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace Lantedor.QualaZo.Common.Helpers
{
  /// <summary>
  /// This class provides facilities to save text content to isolated storage.
  /// </summary>
  public class IsolatedStorageHelper
  {
    private readonly string m_fileName;

    public IsolatedStorageHelper(string fileName)
    {
      m_fileName = fileName;
    }

    public string LoadContent()
    {
      var contents = string.Empty;
      var isolatedStore = IsolatedStorageFile.GetUserStoreForAssembly();

      // OpenOrCreate means that loading a file that was never saved returns an empty string and
      // leaves an empty file behind.
      using (var reader = new StreamReader(new IsolatedStorageFileStream(m_fileName, FileMode.OpenOrCreate, isolatedStore)))
      {
        if(reader != null)
          contents = reader.ReadToEnd();
        
        reader.Close();
      }
      return contents;
    }

    public void SaveContent(string value)
    {
      var isolatedStore = IsolatedStorageFile.GetUserStoreForAssembly();
      // FileMode.Create truncates any earlier content. WriteLine appends a line terminator, so
      // LoadContent returns the saved text followed by a newline.
      using (var writer = new StreamWriter(new IsolatedStorageFileStream(m_fileName, FileMode.Create, isolatedStore)))
      {
        writer.WriteLine(value);
        writer.Flush();
        writer.Close();
      }
    }
  }
}
