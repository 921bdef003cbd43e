/*
 * Checks library helpers, each against a small known answer: the JSON helpers of BaseClass in
 * their typed, untyped, dynamic and async forms, a cache keyed by type, converters that give a
 * type's default on bad input, digit-only time stamps, path and type lookup, connection string
 * parsing and an MD5 digest.
 */
using com.galnotia.sw.core;
using com.galnotia.sw.core.system;
using com.galnotia.sw.core.system.data;
using com.galnotia.sw.core.system.security.cryptography;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace com.galnotia.sw.core.tests
{
    public class Sample
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    public class CoreTests
    {
        [Fact]
        public async Task BaseClassJsonRoundTripsByEveryForm()
        {
            Sample Value = new Sample() { Name = "n1", Count = 3 };
            string Json = BaseClass.Serialize<Sample>(Value);

            Assert.Equal("n1", BaseClass.Deserialize<Sample>(Json).Name);
            // The untyped form must give the very same text as the typed one.
            Assert.Equal(Json, await BaseClass.SerializeAsync((object)Value));
            Assert.Equal(3, ((Sample)await BaseClass.DeserializeAsync(Json, typeof(Sample))).Count);
            // Here the type is given only by its full name string.
            Assert.Equal("n1", ((Sample)BaseClass.Deserialize(Json, typeof(Sample).FullName)).Name);
            // Without a type the result is read as dynamic, and Name must still be reachable by
            // name.
            Assert.Equal("n1", (string)((dynamic)await BaseClass.DeserializeAsync(Json)).Name);
            Assert.Equal(3, (await BaseClass.DeserializeAsync<Sample>(await BaseClass.SerializeAsync<Sample>(Value))).Count);

            // Null becomes an empty string, and an empty string reads back as null rather than
            // throwing.
            Assert.Equal(string.Empty, BaseClass.Serialize<Sample>(null));
            Assert.Null(BaseClass.Deserialize<Sample>(""));
            Assert.True(await BaseClass.PingAsync() > 0);
        }

        [Fact]
        public void CacheKeepsOneValuePerType()
        {
            Cache.Keys.Add(new Sample() { Name = "cached" });
            Cache.Keys.Add(new List<string>() { "a" });

            // Each value is fetched by its type alone; Uri was never added, so Get gives null.
            Assert.Equal("cached", Cache.Keys.Get<Sample>().Name);
            Assert.Equal("a", Cache.Keys.Get<List<string>>().Single());
            Assert.Null(Cache.Keys.Get<Uri>());
            Assert.True(Cache.Keys.PhysicalMemoryLimit() > 0);
        }

        [Fact]
        public async Task ConvertGivesValueOrDefault()
        {
            Assert.Equal("12", system.Convert.ToString(12));
            Assert.Equal(42, await system.Convert.ToInt32Async("42"));
            // Text that is no number gives 0 instead of an exception.
            Assert.Equal(0, system.Convert.ToInt32("abc"));
            Assert.Equal(9000000000L, system.Convert.ToInt64("9000000000"));
            Assert.Equal(0L, await system.Convert.ToInt64Async(new object()));
            Assert.Equal(2.5, system.Convert.ToDouble(2.5f));
            Assert.Equal(0d, await system.Convert.ToDoubleAsync("x"));
            Assert.Equal(7m, await system.Convert.ToDecimalAsync(7));
            Assert.Equal(0m, system.Convert.ToDecimal("x"));
            Assert.Equal((byte)255, system.Convert.ToByte(255));
            // 256 is out of byte range and gives 0 rather than wrapping around.
            Assert.Equal((byte)0, await system.Convert.ToByteAsync(256));
            Assert.Equal('A', await system.Convert.ToCharAsync(65));
            // A string of two characters is no single char and gives '\0'.
            Assert.Equal('\0', system.Convert.ToChar("AB"));
        }

        [Fact]
        public async Task DateTimeFormatsAreDigitsOfTheirLength()
        {
            // Keys are the expected lengths, e.g. 17 for year, month, day, hour, minute, second
            // and milliseconds: 4+2+2+2+2+2+3.
            var Formats = new Dictionary<int, string>()
            {
                { 17, await system.DateTime.YyyyMmDdHhMmSsMmm() }, { 14, await system.DateTime.YyyyMmDdHhMmSs(true) },
                { 12, await system.DateTime.YyyyMmDdHhMm() }, { 8, await system.DateTime.YyyyMmDd() },
                { 9, await system.DateTime.HhMmSsMmm() }, { 6, await system.DateTime.HhMmSs() }, { 4, await system.DateTime.HhMm(true) }
            };

            foreach (var Format in Formats)
            {
                Assert.Equal(Format.Key, Format.Value.Length);
                Assert.True(Format.Value.All(char.IsDigit));
            }
            // The eight-digit date is compared with the UTC year.
            Assert.StartsWith(System.DateTime.UtcNow.Year.ToString(), Formats[8]);
        }

        [Fact]
        public async Task EnvironmentAndHandler()
        {
            Assert.Equal(System.Environment.CurrentDirectory, system.Environment.AppPath());
            Assert.Equal(System.IO.Path.Combine(System.Environment.CurrentDirectory, "a", "b"), await system.Environment.AppPathAsync("a", "b"));
            // GuidEmpty is expected to differ from Guid.Empty.
            Assert.NotEqual(Guid.Empty, system.Environment.GuidEmpty);

            // CoreTests lives in com.galnotia.sw.core.tests yet must be missing, so the lookup is
            // not a plain prefix match over every loaded type.
            IList<Type> Types = await Handler.GetTypesByNamespacesAsync(new List<string>() { "com.galnotia.sw.core" });
            Assert.Contains(typeof(BaseClass), Types);
            Assert.Contains(typeof(system.io.DataProvider), Types);
            Assert.DoesNotContain(typeof(CoreTests), Types);
            // An empty namespace list gives null, not an empty list.
            Assert.Null(Handler.GetTypesByNamespaces(new List<string>()));
        }

        [Fact]
        public async Task ConnectionStringParserFindsKey()
        {
            // The key matches whatever its case: "database" finds Database.
            Assert.Equal("db1", ConnectionStringParser.GetKeyValue("Server=s1;Database=db1;User=u", "database"));
            // The value is split off at the first '=' only.
            Assert.Equal("a=b", await ConnectionStringParser.GetKeyValueAsync("Token=a=b", "Token"));
            Assert.Equal(string.Empty, ConnectionStringParser.GetKeyValue("Server=s1", "Database"));
            // A space after ';' does not hide the key.
            Assert.Equal("db1", ConnectionStringParser.GetKeyValue("Server=s1; Database=db1; User=u", "Database"));
            // "User ID" must not be taken for "User".
            Assert.Equal("u", ConnectionStringParser.GetKeyValue("User ID=i;User=u", "User"));
        }

        [Fact]
        public async Task Md5GivesKnownDigest()
        {
            // The known digest of "abc", written as lowercase hex.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", string.Concat((await MD5.CreateAsync("abc")).Select(x => x.ToString("x2"))));
            // The string form must equal the digest of the same three bytes.
            Assert.Equal(await MD5.CreateAsync("abc"), await MD5.CreateAsync(new byte[] { 97, 98, 99 }));
        }
    }
}
