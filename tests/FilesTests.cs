using System.IO;
using CalviTor.Patch.Core.Compressing;
using Xunit;

public class FilesTests
{
    static string Scratch()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void Zip_RoundTripsAFolderTreeUnderAPassword()
    {
        string root = Scratch();
        string src = Path.Combine(root, "data");
        Directory.CreateDirectory(Path.Combine(src, "sub"));
        File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
        File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "beta");
        string zip = Path.Combine(root, "data.zip");
        string outDir = Path.Combine(root, "out");

        ZipCompressor.ZipFolder(zip, "secret", src, 9);
        ZipCompressor.ExtractZipFile(zip, "secret", outDir);

        Assert.Equal("alpha", File.ReadAllText(Path.Combine(outDir, "a.txt")));
        Assert.Equal("beta", File.ReadAllText(Path.Combine(outDir, "sub", "b.txt")));
    }
}
