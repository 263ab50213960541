using System.Collections.Generic;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class ZipHelper
{
    private const Int32 BUFFER_SIZE = 4096;

    /// <summary>
    /// A null or empty extensions value extracts every entry. Otherwise extensions is searched as
    /// one string for the lower-cased extension with its dot, e.g. ".mp4". Folders inside the
    /// archive are dropped, so same-named entries overwrite each other.
    /// With extensions given, an entry without an extension is skipped.
    /// </summary>
    public static List<string> ExtractFilesFromZip(string zipFilename, string folder, string extensions)
    {
        List<string> filenames = new List<string>();

        using (var zip = new ZipInputStream(File.OpenRead(zipFilename)))
        {
            ZipEntry entry;
            while ((entry = zip.GetNextEntry()) != null)
            {
                String filename = Path.GetFileName(entry.Name);

                if (string.IsNullOrEmpty(extensions)
                    || (Path.HasExtension(filename) && extensions.Contains(Path.GetExtension(filename).ToLower())))
                {
                    // Directory entries have an empty file name and are skipped.
                    if (!String.IsNullOrEmpty(filename))
                    {
                        using (FileStream strmWriter = File.Create(Path.Combine(folder, filename)))
                        {
                            // Each entry is copied in 1024-byte chunks until Read returns 0.
                            Int32 read = 1024;
                            Byte[] data = new Byte[read];

                            while ((read = zip.Read(data, 0, data.Length)) > 0)
                            {
                                strmWriter.Write(data, 0, read);
                            }

                            filenames.Add(filename);
                        }
                    }
                }
            }
        }

        return filenames;
    }
}
