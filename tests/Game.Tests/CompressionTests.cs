/*
 * Tests that Compression.Compress and Decompress round-trip data with the GZip scheme in a form
 * that System.IO.Compression's GZipStream also reads. The None scheme, and an unnamed scheme
 * value, return the very same array.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using Gz = System.IO.Compression;

namespace Game.Tests;

public class CompressionTests
{
    [Fact]
    public void GZip_RoundTripsAsStandardGzip_AndNoneLeavesDataAsIs()
    {
        // Longer than the 4096-byte copy buffer.
        byte[] data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Range(0, 2000)));
        byte[] packed = Compression.Compress(data, Compression.Scheme.GZip);
        Assert.True(packed.Length < data.Length);
        Assert.Equal(data, Compression.Decompress(packed, Compression.Scheme.GZip));
        var other = new MemoryStream();
        new Gz.GZipStream(new MemoryStream(packed), Gz.CompressionMode.Decompress).CopyTo(other);
        Assert.Equal(data, other.ToArray());

        Assert.Same(data, Compression.Compress(data, Compression.Scheme.None));
        Assert.Same(data, Compression.Decompress(data, Compression.Scheme.None));
        // 7 names no Scheme member, yet the input array comes back unchanged, as with None.
        Assert.Same(data, Compression.Compress(data, (Compression.Scheme)7));
    }
}
