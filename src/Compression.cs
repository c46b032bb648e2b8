/*
 * Converts byte arrays to and from GZip form with the Ionic.Zlib GZipStream, or passes them
 * through unchanged for None. Both directions copy between in-memory streams through one shared
 * buffered loop.
 */
using System.IO;
using Ionic.Zlib;

public static class Compression
{
    public enum Scheme
    {
        None = 0,
        GZip
    }
    public static byte[] Compress(byte[] data, Scheme scheme)
    {
        switch (scheme)
        {
            case Scheme.None:
                return data;

            case Scheme.GZip:
                using(var input = new MemoryStream(data))
                {
                    using(var output = new MemoryStream())
                    {
                        using(var gzip = new GZipStream(output, CompressionMode.Compress))
                        {
                            CopyStream(input, gzip);
                        }
                        // The array is read only after the GZip stream's using block ends, because
                        // disposing that stream writes the last compressed data into output.
                        return output.ToArray();
                    }
                }
        }
        // Reached only for Scheme values outside the two named cases, such as a cast integer,
        // which are returned as given.
        return data;
    }
    public static byte[] Decompress(byte[] data, Scheme scheme)
    {
        switch (scheme)
        {
            case Scheme.None:
                return data;

            case Scheme.GZip:
                using(var input = new MemoryStream(data))
                {
                    using(var output = new MemoryStream())
                    {
                        using(var gzip = new GZipStream(input, CompressionMode.Decompress))
                        {
                            CopyStream(gzip, output);
                        }
                        return output.ToArray();
                    }
                }
        }
        return data;
    }

    /// <summary>
    /// Copies in 4096-byte chunks until Read returns 0. For example, 10000 bytes take reads of
    /// 4096, 4096 and 1808.
    /// </summary>
    private static void CopyStream(Stream input, Stream output)
    {
        byte[] buffer = new byte[4096];
        int len;
        while((len = input.Read(buffer, 0, buffer.Length)) > 0)
            output.Write(buffer, 0, len);
    }
}
