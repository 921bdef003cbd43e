/*
 * xUnit tests that drive the storage helpers against real files in the working directory and the
 * temp folder, covering text files, XML text files, memory files, entities and directories. Each
 * step writes through a helper and then reads back, either through the same helper or directly
 * through System.IO, so the assertions fix the on-disk format as well as the round trip. Files are
 * shared by name within a test, so some steps delete a file first to start from a known state.
 */
using com.galnotia.sw.core.system.io;
using System.IO;
using Directory = com.galnotia.sw.core.system.io.Directory;
using File = com.galnotia.sw.core.system.io.File;
using System.Threading.Tasks;
using Xunit;

namespace com.galnotia.sw.core.tests
{
    public class FileSettings { public string Name { get; set; } public int Count { get; set; } }
    /// <summary>
    /// ConfigRead and MemoryFile.Read take no name, so separate async types make sure a value read
    /// back cannot come from the sync step's write.
    /// </summary>
    public class FileSettingsAsync { public string Name { get; set; } }
    public class XmlSettings { public string Name { get; set; } }
    public class XmlSettingsAsync { public string Name { get; set; } }
    public class MemorySample { public string Name { get; set; } public int Count { get; set; } }
    public class EntitySample { public string Name { get; set; } }

    public class StorageTests
    {
        [Fact]
        public async Task FileWriteReadCopyMoveDeleteRotate()
        {
            // The following writes append, so a leftover w1.txt from an earlier run would change
            // the expected "hello world!".
            System.IO.File.Delete("w1.txt");
            Assert.True(File.Write("w1.txt", "hello"));
            Assert.True(File.Write("w1.txt", " world", "", true, false, null, false));
            Assert.True(File.Write("w1.txt", "!"));
            Assert.Equal("hello world!", File.Read("w1.txt"));
            // The expected text shows the default call and the call above both append without a
            // line break, while this call replaces the content and ends it with
            // Environment.NewLine.
            Assert.True(await File.WriteAsync("w1.txt", "async", "", false, true));
            Assert.Equal("async" + System.Environment.NewLine, await File.ReadAsync("w1.txt"));
            System.IO.Directory.CreateDirectory("fd1");
            Assert.True(await File.WriteAsync("w2.txt", "in path", "fd1"));
            Assert.Equal("in path", File.Read("w2.txt", "fd1"));
            // Writing empty content is expected to return false.
            Assert.False(File.Write("w3.txt", ""));

            Assert.True(await File.CopyAsync("w1.txt", "w1.copy"));
            // The target folder comes from the path itself here, not from the folder argument.
            Assert.True(File.Move("w1.copy", "fd1/w1.moved"));
            Assert.False(System.IO.File.Exists("w1.copy"));
            Assert.True(File.Copy("fd1/w1.moved", "w1.copy"));
            Assert.True(await File.DeleteAsync("w1.copy"));
            // Missing sources are expected to report false from copy, move and delete.
            Assert.False(File.Copy("missing.txt", "x.txt"));
            Assert.False(await File.MoveAsync("missing.txt", "x.txt"));
            Assert.False(File.Delete("missing.txt"));

            // Trace with a limit of 2: after v1 the .1 file holds v1; after v2, .1 holds v2 and .2
            // holds v1; after v3, .1 holds v3, .2 holds v2 and v1 is dropped. Odd passes use the
            // sync call and even passes the async one.
            for (int i = 1; i <= 3; i++)
            {
                File.Write("r.log", "v" + i);
                Assert.True(i % 2 == 0 ? await File.RotateAsync("r.log", 2) : File.Rotate("r.log", 2));
            }
            Assert.Equal("v3", System.IO.File.ReadAllText("r.log.1"));
            Assert.Equal("v2", System.IO.File.ReadAllText("r.log.2"));
            Assert.False(System.IO.File.Exists("r.log.3"));
            // No fresh r.log is written after the last rotation, so rotating again is expected to
            // fail.
            Assert.False(File.Rotate("r.log", 2));

            // FileShare.None keeps an exclusive handle open, so the file must count as locked
            // until the using block disposes it.
            using (new FileStream("w1.txt", FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.True(await File.IsFileLockedAsync("w1.txt"));
            Assert.False(File.IsFileLocked("w1.txt"));
            // A file that does not exist is expected to report as locked.
            Assert.True(File.IsFileLocked("missing.txt"));
        }

        [Fact]
        public async Task FileConfigRoundTrips()
        {
            Assert.True(File.ConfigWrite(new FileSettings() { Name = "cfg", Count = 2 }));
            Assert.Equal(2, File.ConfigRead<FileSettings>().Count);
            Assert.True(await File.ConfigWriteAsync(new FileSettingsAsync() { Name = "cfg async" }));
            Assert.Equal("cfg async", (await File.ConfigReadAsync<FileSettingsAsync>()).Name);
            // A null settings object is expected to be refused with false.
            Assert.False(File.ConfigWrite<FileSettings>(null));
        }

        [Fact]
        public async Task XmlWritesUnicode()
        {
            System.IO.File.Delete("x1.txt");
            Assert.True(Xml.Write("x1.txt", "ünï"));
            // The bytes FF FE are the UTF-16 little-endian byte order mark.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { System.IO.File.ReadAllBytes("x1.txt")[0], System.IO.File.ReadAllBytes("x1.txt")[1] });
            // WriteAsync appends to the existing text, giving "ünï+".
            Assert.True(await Xml.WriteAsync("x1.txt", "+"));
            Assert.Equal("ünï+", await Xml.ReadAsync("x1.txt"));
            Assert.Equal("ünï+", Xml.Read("x1.txt"));
            // A missing file reads as an empty string here, not null.
            Assert.Equal("", Xml.Read("missing.txt"));
            System.IO.Directory.CreateDirectory("xd1");
            System.IO.File.Delete("xd1/x2.txt");
            Assert.True(Xml.Write("x2.txt", "Ĉu ŝi — 日本", "xd1", false));
            Assert.Equal("Ĉu ŝi — 日本", Xml.Read("x2.txt", "xd1"));
            Assert.Equal("Ĉu ŝi — 日本", await Xml.ReadAsync("x2.txt", "xd1"));
            // x1.txt exists only in the working directory, so an empty result shows the folder
            // argument is honored.
            Assert.Equal("", Xml.Read("x1.txt", "xd1"));

            Assert.True(Xml.ConfigWrite(new XmlSettings() { Name = "x" }));
            Assert.Equal("x", Xml.ConfigRead<XmlSettings>().Name);
            Assert.True(await Xml.ConfigWriteAsync(new XmlSettingsAsync() { Name = "xa" }));
            Assert.Equal("xa", (await Xml.ConfigReadAsync<XmlSettingsAsync>()).Name);
        }

        [Fact]
        public async Task MemoryFileGivesBackWhatWasWritten()
        {
            Assert.True(MemoryFile.Write("m1", "line1\nline2"));
            // A full collection with finalizers runs between write and read, so the read shows the
            // content still exists after the collector has run.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            Assert.Equal("line1\nline2", MemoryFile.Read("m1"));
            // A second write to the same name replaces the content instead of appending.
            Assert.True(MemoryFile.Write("m1", "l3"));
            Assert.Equal("l3", MemoryFile.Read("m1"));
            // 5000 characters, well past the earlier lengths, check that a larger rewrite is
            // returned whole.
            Assert.True(MemoryFile.Write("m1", new string('x', 5000)));
            Assert.Equal(new string('x', 5000), MemoryFile.Read("m1"));
            Assert.True(await MemoryFile.WriteAsync("m2", "async"));
            Assert.Equal("async", await MemoryFile.ReadAsync("m2"));
            Assert.False(MemoryFile.Write("m3", ""));
            // Unlike Xml.Read, a name never written returns null.
            Assert.Null(MemoryFile.Read("never-written"));

            Assert.True(MemoryFile.Write(new MemorySample() { Name = "typed", Count = 4 }));
            Assert.Equal(4, MemoryFile.Read<MemorySample>().Count);
            Assert.True(await MemoryFile.WriteAsync(new MemorySample() { Name = "typed async", Count = 5 }));
            Assert.Equal("typed async", (await MemoryFile.ReadAsync<MemorySample>()).Name);
        }

        [Fact]
        public async Task EntityWritesAndReads()
        {
            Assert.True(Entity.Write(new EntitySample() { Name = "default" }));
            // The default file name is the type's full name in lower case plus ".ajson", written
            // to the working directory.
            Assert.True(System.IO.File.Exists(typeof(EntitySample).FullName.ToLower() + ".ajson"));
            Assert.Equal("default", Entity.Read<EntitySample>().Name);

            System.IO.Directory.CreateDirectory("ed1");
            // Name, folder and extension together give the path ed1/e1.json.
            Assert.True(await Entity.WriteAsync(new EntitySample() { Name = "named" }, "e1", "ed1", "json"));
            Assert.True(System.IO.File.Exists("ed1/e1.json"));
            Assert.Equal("named", (await Entity.ReadAsync<EntitySample>("e1", "ed1", "json")).Name);
            // The folder is not created on demand: writing into a missing folder fails and reading
            // from it returns null.
            Assert.False(Entity.Write(new EntitySample() { Name = "x" }, "e2", "no-such-folder"));
            Assert.Null(Entity.Read<EntitySample>("e2", "no-such-folder"));
        }

        [Fact]
        public async Task DirectoryCreateAndDelete()
        {
            string Root = Path.Combine(Path.GetTempPath(), "swdirs");
            Assert.True(Directory.Create("d1", Root));
            Assert.True(System.IO.Directory.Exists(Path.Combine(Root, "d1")));
            Assert.True(await Directory.CreateAsync("d2", Root));
            // A file inside d2 means the delete below must also work on a folder that is not
            // empty.
            System.IO.File.WriteAllText(Path.Combine(Root, "d2", "f.txt"), "x");

            Directory.Delete("d1", Root);
            await Directory.DeleteAsync("d2", Root);
            Assert.False(System.IO.Directory.Exists(Path.Combine(Root, "d1")));
            Assert.False(System.IO.Directory.Exists(Path.Combine(Root, "d2")));
            // An empty name is expected to be rejected by create and delete.
            Assert.False(Directory.Create(""));
            Assert.False(await Directory.DeleteAsync(""));
        }
    }
}
