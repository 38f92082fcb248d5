// Stand-in for Lantedor.IO (the maker's file library): FileManager, with the file operations the
// project calls. Atomic writes go through a temporary file that then replaces the target.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Lantedor.IO
{
    public static partial class FileManager
    {
        public static readonly Encoding Utf8EncodingNoBom = new UTF8Encoding(false);

        public class FileManagerException : IOException
        {
            public FileManagerException(string message, Exception innerException)
                : base(message, innerException)
            {
            }
        }

        /// <summary>
        /// Saves through <paramref name="save"/> into <paramref name="file"/> + <paramref name="temporaryExtension"/>,
        /// then puts that file in place of <paramref name="file"/>. A failing save leaves the old file untouched.
        /// </summary>
        public static void CreateOrUpdateFileAtomically(string file, string temporaryExtension, Action<string> save)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            if (save == null) throw new ArgumentNullException(nameof(save));

            var temporaryFile = file + (temporaryExtension ?? ".new.tmp");
            try
            {
                save(temporaryFile);
            }
            catch
            {
                TryDelete(temporaryFile);
                throw;
            }

            if (File.Exists(file))
            {
                File.Replace(temporaryFile, file, null);
            }
            else
            {
                File.Move(temporaryFile, file);
            }
        }

        public static void WriteAllTextAtomically(string file, string contents, string temporaryExtension)
        {
            CreateOrUpdateFileAtomically(file, temporaryExtension, path => File.WriteAllText(path, contents));
        }

        public static void WriteAllTextAtomically(string file, string contents, Encoding encoding, string temporaryExtension)
        {
            CreateOrUpdateFileAtomically(file, temporaryExtension, path => File.WriteAllText(path, contents, encoding));
        }

        public static void WriteAllLinesAtomically(string file, IEnumerable<string> lines, string temporaryExtension)
        {
            CreateOrUpdateFileAtomically(file, temporaryExtension, path => File.WriteAllLines(path, lines));
        }

        public static void WriteAllBytesAtomically(string file, byte[] bytes, string temporaryExtension)
        {
            CreateOrUpdateFileAtomically(file, temporaryExtension, path => File.WriteAllBytes(path, bytes));
        }

        /// <summary>Creates the folder when missing; true when it exists afterwards.</summary>
        public static bool CreateFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return false;
            }

            Directory.CreateDirectory(folder);
            return Directory.Exists(folder);
        }

        public static void DeleteFolder(string folder)
        {
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                Wrap(folder, () => Directory.Delete(folder, true));
            }
        }

        public static FileStream Create(string file)
        {
            return Wrap(file, () => File.Create(file));
        }

        public static void Delete(string file)
        {
            if (File.Exists(file))
            {
                Wrap(file, () => File.Delete(file));
            }
        }

        public static void Delete(string folder, string searchPattern)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }

            foreach (var file in Directory.GetFiles(folder, searchPattern))
            {
                Delete(file);
            }
        }

        public static void Copy(string source, string destination, bool overwrite)
        {
            Wrap(source, () => File.Copy(source, destination, overwrite));
        }

        public static void Move(string source, string destination)
        {
            Wrap(source, () =>
            {
                if (File.Exists(destination))
                {
                    File.Delete(destination);
                }

                File.Move(source, destination);
            });
        }

        private static void TryDelete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private static void Wrap(string path, Action action)
        {
            Wrap(path, () => { action(); return 0; });
        }

        private static T Wrap<T>(string path, Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new FileManagerException($"File operation on '{path}' failed: {e.Message}", e);
            }
        }
    }
}
