/*
 * Runs one write, read, count and delete sequence on a local folder, an FTP server and an SFTP
 * server, the last two reached through connection strings from the environment, and checks how
 * DataProvider picks keys out of its connection string.
 */
using com.galnotia.sw.core.system.io;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace com.galnotia.sw.core.tests
{
    public class DataProviderTests
    {
        // tests/run.sh starts the FTP and SFTP servers and sets these
        private static string Setting(string Name)
        {
            string Value = System.Environment.GetEnvironmentVariable(Name);
            // A missing setting fails the test with this message instead of skipping it.
            Assert.False(string.IsNullOrEmpty(Value), Name + " is not set: run the tests through tests/run.sh");
            return Value;
        }

        private static async Task StoreReadCountDelete(string ConnectionString)
        {
            DataProvider Provider = new DataProvider(ConnectionString);
            // A fresh folder each run, so file counts start at zero and runs on the same server
            // don't collide.
            string Folder = "sub" + Guid.NewGuid().ToString("N");

            Assert.True(await Provider.WriteAsync("a.bin", new byte[] { 1, 2, 3, 0, 255 }, Folder));
            MemoryStream Written = new MemoryStream();
            // The stream's position is left at its end, so WriteAsync must write the whole
            // content, not read on from there.
            Written.Write(Encoding.UTF8.GetBytes("hello"), 0, 5); // left at its end, as after writing it
            Assert.True(await Provider.WriteAsync("b.txt", Written, Folder));
            Assert.Equal(new byte[] { 1, 2, 3, 0, 255 }, await Provider.ReadByteAsync("a.bin", Folder));
            using (StreamReader Reader = new StreamReader(await Provider.ReadStreamAsync("b.txt", Folder)))
                Assert.Equal("hello", Reader.ReadToEnd());
            Assert.True(await Provider.DirectoryExistsAsync(Folder));
            Assert.False(await Provider.DirectoryExistsAsync(Folder + "x"));
            Assert.Equal(2, await Provider.FilesCountAsync(Folder));

            Assert.True(await Provider.DeleteAsync("a.bin", Folder));
            Assert.Equal(1, await Provider.FilesCountAsync(Folder));
            // A missing file reads as an empty array, not an exception.
            Assert.Empty(await Provider.ReadByteAsync("a.bin", Folder));
            // A missing file reads as an empty stream.
            Assert.Equal(0, (await Provider.ReadStreamAsync("missing.txt", Folder)).Length);
        }

        [Fact]
        public async Task LocalStore()
        {
            await StoreReadCountDelete("provider=local;path=" + Path.Combine(Path.GetTempPath(), "swlocal"));
        }

        [Fact]
        public async Task FtpStore()
        {
            await StoreReadCountDelete(Setting("SW_FTP_CONNECTION"));
        }

        [Fact]
        public async Task SftpStore()
        {
            await StoreReadCountDelete(Setting("SW_SFTP_CONNECTION"));
        }

        [Fact]
        public async Task ConnectionStringRules()
        {
            // A connection string of whitespace alone is refused.
            Assert.Throws<ArgumentException>(() => new DataProvider(" "));

            string Root = Path.Combine(Path.GetTempPath(), "swunknown");
            DataProvider Provider = new DataProvider("provider=s3;host=h1;path=" + Root);
            Assert.Equal("h1", Provider.ExtractValueForKey("host"));
            Assert.Equal(string.Empty, Provider.ExtractValueForKey("port"));
            // "hostname" must not match the key "host", the space before password must not hide
            // it, and the value keeps its '='.
            Provider = new DataProvider("provider=s3;host=h1;hostname=h2; password=p=1;path=" + Root);
            Assert.Equal("h1", Provider.ExtractValueForKey("host"));
            Assert.Equal("p=1", Provider.ExtractValueForKey("password"));
            // Provider s3 still writes under path on local disk, as the file check below shows.
            Assert.True(await Provider.WriteAsync("c.txt", new byte[] { 9 }, "u"));
            Assert.Equal(new byte[] { 9 }, System.IO.File.ReadAllBytes(Path.Combine(Root, "u", "c.txt")));
        }
    }
}
