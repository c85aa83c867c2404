/*
 * Tests the web-control geo pieces. GeoRepository works on a JSON file in a per-test temporary
 * folder: merging pending data per player, keeping records, log offsets and bans across reopening,
 * setting aside a corrupt file, and leaving a locked one alone. GeoIpResolver is pointed through
 * Config.Default at a local HttpListener that answers per IP path and counts requests, to check
 * caching, answer mapping and fallback. The normalization tests pin how country, province and
 * player-id text is reduced.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ServerManagerTool.Lib.WebControl;
using Xunit;

namespace ServerManagerTool.Tests
{
    public class GeoRepositoryTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "smt-geo-" + Guid.NewGuid().ToString("N"));

        private string StoreFile => Path.Combine(_folder, "geo.json");

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void PendingIpAndPendingJoinOfOnePlayerMergeIntoOneRecord()
        {
            var repository = new GeoRepository(StoreFile);
            // The pending IP is stored under abc and the join under ABC, so the two ids must match
            // regardless of case.
            repository.UpsertPendingIp("abc", "EOS_abc", "1.2.3.4", null, "ip line", "p1", "Server 1");
            repository.UpsertPendingJoin("ABC", "EOS_abc", "Bob", null, "join line", null, null);

            // One record holds the IP line's address, profile and server plus the join's name; the
            // join's nulls must not wipe the earlier values.
            var pending = Assert.Single(repository.GetPendingRecords());
            Assert.Equal("1.2.3.4", pending.PendingIp);
            Assert.Equal("Bob", pending.PendingPlayerName);
            Assert.Equal("p1", pending.ServerProfileId);
            Assert.Equal("Server 1", pending.ServerName);
        }

        [Fact]
        public void RecordsOffsetsAndBannedIpsSurviveReopeningTheStore()
        {
            var repository = new GeoRepository(StoreFile);
            repository.UpsertCurrent(new PlayerGeoCurrentRecord { NormalizedPlayerId = "abc", Ip = "1.2.3.4", Province = "广东省" });
            repository.UpsertLogOffset("/logs/server.log", "p1", 1234, null);
            repository.UpsertBannedIp(new BannedIpRecord { Ip = "5.6.7.8", Reason = "cheat" });
            repository.UpsertBannedIp(new BannedIpRecord { Ip = "9.9.9.9" });

            // A second instance reads the file, showing each upsert was written out.
            var reopened = new GeoRepository(StoreFile);
            Assert.Equal("广东省", reopened.GetCurrentRecord("abc").Province);
            Assert.Equal(1234, reopened.GetLogOffset("/logs/server.log"));
            Assert.Equal("cheat", reopened.GetBannedIp("5.6.7.8").Reason);

            // Removal is saved too: a third instance no longer sees the removed IP but still sees
            // the other.
            reopened.RemoveBannedIp("5.6.7.8");
            var again = new GeoRepository(StoreFile);
            Assert.False(again.IsIpBanned("5.6.7.8"));
            Assert.True(again.IsIpBanned("9.9.9.9"));
        }

        [Fact]
        public void ACorruptStoreIsKeptAsideAndAnEmptyOneStarted()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(StoreFile, "{ not json");

            var repository = new GeoRepository(StoreFile);

            Assert.Empty(repository.GetCurrentRecords());
            // The bad file is renamed to a geo.corrupt-*.json name rather than deleted, and
            // exactly one such copy exists.
            Assert.Single(Directory.GetFiles(_folder, "geo.corrupt-*.json"));
        }

        [Fact]
        public void ALockedStoreIsNeitherResetNorOverwritten()
        {
            new GeoRepository(StoreFile).UpsertBannedIp(new BannedIpRecord { Ip = "9.9.9.9" });

            // FileShare.None holds the file, so opening the store cannot read it.
            using (File.Open(StoreFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                // The constructor throws rather than treating an unreadable file as corrupt and
                // starting empty.
                Assert.ThrowsAny<IOException>(() => new GeoRepository(StoreFile));
            }

            // After the lock is released the ban is still there, so the failed open neither moved
            // nor rewrote the file.
            Assert.True(new GeoRepository(StoreFile).IsIpBanned("9.9.9.9"));
        }
    }

    /// <summary>
    /// In the Config collection because it changes Config.Default.GeoIpLookupUrlFormat.
    /// </summary>
    [Collection("Config")]
    public class GeoIpResolverTests
    {
        [Fact]
        public async Task AsksTheLookupHostOnceAndMapsItsAnswer()
        {
            var answers = new ConcurrentDictionary<string, string>();
            // Answers are keyed by URL path, since the lookup format puts the IP in the path.
            answers["/1.1.1.1"] = "{\"country\":\"CN\",\"subdivision\":\"Guangdong\",\"city\":\"Shenzhen\"}";
            answers["/2.2.2.2"] = "{\"country\":\"China\",\"subdivision\":{\"names\":{\"zh-CN\":\"浙江\"}}}";
            answers["/3.3.3.3"] = "{\"country\":\"US\",\"subdivision\":\"California\",\"city\":\"LA\"}";
            int requests = 0;
            int port = WebControlServiceTests.FreePort();
            string oldFormat = Config.Default.GeoIpLookupUrlFormat;
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Serves until the listener is stopped; the task is never awaited.
            var serving = Task.Run(async () => {
                while (true) {
                    var context = await listener.GetContextAsync();
                    Interlocked.Increment(ref requests);
                    bool known = answers.TryGetValue(context.Request.Url.AbsolutePath, out string body);
                    // Anything but a known path with the expected fields query gets a 500, so a
                    // wrongly built URL shows as a failed lookup.
                    context.Response.StatusCode = known && context.Request.QueryString["fields"] == "city,subdivision" ? 200 : 500;
                    byte[] bytes = Encoding.UTF8.GetBytes(body ?? "error");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });

            try {
                Config.Default.GeoIpLookupUrlFormat = "http://127.0.0.1:" + port + "/{0}?fields=city,subdivision";
                var resolver = new GeoIpResolver();

                var shenzhen = await resolver.ResolveAsync(" 1.1.1.1 ");
                Assert.Equal(("中国", "广东省", "Shenzhen"), (shenzhen.Country, shenzhen.Province, shenzhen.City));
                // A second lookup of the same IP comes from the cache, so the request count stays
                // at 1.
                await resolver.ResolveAsync("1.1.1.1");
                Assert.Equal(1, requests);
                // Without the local database, every answer here comes from the HTTP host.
                Assert.False(resolver.IsMmdbAvailable);

                // A subdivision given as an object is read from its zh-CN name; a missing city
                // becomes the unknown value.
                var zhejiang = await resolver.ResolveAsync("2.2.2.2");
                Assert.Equal(("中国", "浙江省", "未知"), (zhejiang.Country, zhejiang.Province, zhejiang.City));
                // A country other than China collapses to the overseas province value.
                Assert.Equal("海外", (await resolver.ResolveAsync("3.3.3.3")).Province);

                // An unlisted IP gets a 500, and the result is unknown everywhere with the source
                // fallback.
                var failed = await resolver.ResolveAsync("4.4.4.4");
                Assert.Equal(("未知", "未知", "fallback"), (failed.Country, failed.Province, failed.Source));
                // After an answer is added, the same IP is asked for again, so a failed lookup is
                // not cached.
                answers["/4.4.4.4"] = "{\"country\":\"US\"}";
                Assert.Equal("海外", (await resolver.ResolveAsync("4.4.4.4")).Province);
            } finally {
                Config.Default.GeoIpLookupUrlFormat = oldFormat;
                listener.Stop();
            }
        }
    }

    public class GeoNormalizationTests
    {
        /// <summary>
        /// English, padded or Chinese country names all count as China, and short or English
        /// province names gain their full form. An empty province gives the China-unknown value. An
        /// unmatched Chinese name is kept as given, while an unmatched Latin one gives the
        /// China-unknown value. Other countries give overseas, and a blank or null country gives
        /// unknown even with a province.
        /// </summary>
        [Theory]
        [InlineData("CN", "Guangdong", "广东省")]
        [InlineData(" china ", " 北京 ", "北京市")]
        [InlineData("中国", "Hong Kong", "香港特别行政区")]
        [InlineData("CN", "", "中国-未知地区")]
        [InlineData("CN", "某某自治区", "某某自治区")]
        [InlineData("CN", "Atlantis", "中国-未知地区")]
        [InlineData("US", "California", "海外")]
        [InlineData(" ", "广东", "未知")]
        [InlineData(null, null, "未知")]
        public void ChinaProvinceMapperNormalizesProvinces(string country, string province, string expected)
        {
            Assert.Equal(expected, ChinaProvinceMapper.Normalize(country, province));
        }

        /// <summary>
        /// Trims, lower-cases and removes a leading EOS_ in any case; other ids only lose case, and
        /// blank or null becomes empty.
        /// </summary>
        [Theory]
        [InlineData(" EOS_00AbC12 ", "00abc12")]
        [InlineData("eos_Xy", "xy")]
        [InlineData("SteamId7", "steamid7")]
        [InlineData("  ", "")]
        [InlineData(null, "")]
        public void PlayerIdNormalizerDropsTheEosPrefixAndCase(string playerId, string expected)
        {
            Assert.Equal(expected, PlayerIdNormalizer.Normalize(playerId));
        }
    }
}
