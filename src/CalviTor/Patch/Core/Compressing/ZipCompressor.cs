/*
 * Packs a folder tree into a zip archive and unpacks an archive into a folder, using SharpZipLib.
 * ZipFolder opens the output stream, sets the level and password, and works out how many leading
 * characters to strip from each path. CompressFolder then walks the tree recursively and writes
 * each file as an entry. ExtractZipFile goes the other way: it writes each file entry under
 * outFolder and uses IsInsideFolder to skip any entry whose resolved path would land outside that
 * folder.
 */
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Linq;
using ZipEntry = ICSharpCode.SharpZipLib.Zip.ZipEntry;

namespace CalviTor.Patch.Core.Compressing
{
    sealed class ZipCompressor
    {
        public static void ZipFolder(string outPathname, string password, string folderName, int compressionLevel, System.Func<string, bool> filesFilter = null)
        {
            ZipConstants.DefaultCodePage = 0;
            using (FileStream fsOut = File.Create(outPathname))
            {
                using (var zipStream = new ZipOutputStream(fsOut))
                {
                    zipStream.SetLevel(compressionLevel);
                    zipStream.Password = password;
                    // Characters cut from each full path to get its name inside the archive; the
                    // +1 also removes the separator. For example, folderName "C:\data" has length
                    // 7, so the offset is 8, and "C:\data\sub\a.txt" becomes "sub\a.txt".
                    int folderOffset = folderName.Length + (folderName.EndsWith(Path.DirectorySeparatorChar.ToString()) ? 0 : 1);
                    CompressFolder(folderName, zipStream, folderOffset, filesFilter);
                    // Set after all entries are written, so that Close also closes fsOut and
                    // finishes the archive before the outer using disposes it.
                    zipStream.IsStreamOwner = true;

                    zipStream.Close();
                }
            }
        }

        private static void CompressFolder(string path, ZipOutputStream zipStream, int folderOffset, System.Func<string, bool> filesFilter)
        {
            // Files are written before subfolders and recursion is depth-first. The filter gets
            // full file paths, and folders themselves are never filtered. A folder with no
            // matching files adds no entry.
            string[] files = Directory.GetFiles(path);
            if (filesFilter != null) files = files.Where(filesFilter).ToArray();

            foreach (string filename in files)
            {
                FileInfo fi = new FileInfo(filename);
                // CleanName turns the relative path into the archive's name form, with forward
                // slashes and no drive or leading slash.
                ZipEntry entry = new ZipEntry(ZipEntry.CleanName(filename.Substring(folderOffset)));
                entry.DateTime = fi.LastWriteTime;
                // The size is set before PutNextEntry so the entry header can carry it.
                entry.Size = fi.Length;
                zipStream.PutNextEntry(entry);

                byte[] buffer = new byte[4096];
                using (FileStream fs = File.OpenRead(filename))
                {
                    StreamUtils.Copy(fs, zipStream, buffer);
                }
                zipStream.CloseEntry();
            }

            foreach (string folder in Directory.GetDirectories(path))
            {
                CompressFolder(folder, zipStream, folderOffset, filesFilter);
            }
        }

        public static void ExtractZipFile(string archiveFilenameIn, string password, string outFolder)
        {
            ZipConstants.DefaultCodePage = 0;
            ZipFile zf = null;
            try
            {
                zf = new ZipFile(File.OpenRead(archiveFilenameIn));
                // An empty or null password leaves the archive's password unset.
                if (!string.IsNullOrEmpty(password))
                {
                    zf.Password = password;
                }
                foreach (ZipEntry zipEntry in zf)
                {
                    // Directory entries are skipped. Folders are created instead from each file's
                    // own path.
                    if (!zipEntry.IsFile)
                    {
                        continue;
                    }
                    string entryFileName = zipEntry.Name;

                    string fullZipToPath = Path.Combine(outFolder, entryFileName);
                    // An entry whose combined path resolves outside outFolder, such as "../x.txt",
                    // is skipped without any error.
                    if (!IsInsideFolder(outFolder, fullZipToPath))
                    {
                        continue;
                    }

                    byte[] buffer = new byte[4096];
                    Stream zipStream = zf.GetInputStream(zipEntry);

                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    // The directory part is empty when the path has no folder, so creation is
                    // skipped.
                    if (!string.IsNullOrEmpty(directoryName))
                        Directory.CreateDirectory(directoryName);

                    // The "using" will close the stream even if an exception occurs.
                    using (FileStream streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }
                }
            }
            finally
            {
                if (zf != null)
                {
                    zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                    zf.Close(); // Ensure we release resources
                }
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty or null folder means the current directory.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator stops a prefix match on sibling names: base "C:\out\" does
            // not match "C:\outside\f".
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // The prefix test ignores case and uses ordinal comparison.
            return full.StartsWith(baseFull, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
