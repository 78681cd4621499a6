// Stands in for the lzip plug-in: decompress_File extracts a zip archive into a folder through System.IO.Compression.
using System.IO;
using System.IO.Compression;

public static class lzip
{
    // Returns 1 when done, -1 when the archive is missing; progress counts the entries extracted.
    public static int decompress_File(string zipArchive, string outPath, ref int progress)
    {
        if (!File.Exists(zipArchive))
        {
            return -1;
        }
        ZipFile.ExtractToDirectory(zipArchive, outPath, true);
        using (ZipArchive archive = ZipFile.OpenRead(zipArchive))
        {
            progress += archive.Entries.Count;
        }
        return 1;
    }
}
