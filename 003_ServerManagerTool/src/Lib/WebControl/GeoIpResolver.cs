/*
 * Resolves an IP address to country, province and city. It tries a local MaxMind GeoLite2 City
 * database first and the configured HTTP lookup service second. Results are cached per IP for the
 * life of the instance, except the unknown result from a failed remote call, which is retried next
 * time. The database reader is opened on the first lookup and kept until ReloadMmdb replaces it;
 * if the file is missing or fails to open, lookups go remote until a reload. Both paths pass their
 * names through ChinaProvinceMapper, so a Chinese address gets a canonical province and a foreign
 * one gets "海外".
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MaxMind.GeoIP2;
using MaxMind.GeoIP2.Responses;
using MaxMind.Db;
using Newtonsoft.Json.Linq;
using NLog;

namespace ServerManagerTool.Lib.WebControl
{
    internal sealed class GeoIpResolver
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private static string ResolverUrlFormat => Config.Default.GeoIpLookupUrlFormat;

        /// <summary>
        /// Keys are the trimmed IP strings compared ignoring case, so IPv6 hex digits in either
        /// case share one entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, GeoIpLookupResult> _cache =
            new ConcurrentDictionary<string, GeoIpLookupResult>(StringComparer.OrdinalIgnoreCase);

        // MaxMind GeoLite2 mmdb 读取器
        private DatabaseReader _mmdbReader;
        /// <summary>
        /// Set once the reader has been attempted, successfully or not, so a missing file is looked
        /// for only once until ReloadMmdb clears this flag.
        /// </summary>
        private bool _mmdbTried;
        private bool _mmdbAvailable;
        private DateTime _mmdbLoadedAtUtc;

        public async Task<GeoIpLookupResult> ResolveAsync(string ip)
        {
            ip = (ip ?? string.Empty).Trim();
            // A blank address returns before the cache is touched, so it is never stored.
            if (string.IsNullOrWhiteSpace(ip)) {
                return BuildUnknown(ip);
            }

            // Hits are handed out through Clone() of the stored entry, and new results are stored
            // through Clone() as well.
            if (_cache.TryGetValue(ip, out GeoIpLookupResult cached)) {
                return cached.Clone();
            }

            // 优先尝试 MaxMind 本地 mmdb
            GeoIpLookupResult resolved;
            GeoIpLookupResult localResult;
            if (TryResolveLocal(ip, out localResult)) {
                resolved = localResult;
            } else {
                // fallback: 远程 API
                resolved = await ResolveRemoteAsync(ip);
            }
            // 远程查询失败的未知结果不缓存，下次再查
            if (resolved.Source != "fallback") {
                _cache[ip] = resolved.Clone();
            }
            return resolved;
        }

        /// <summary>
        /// 尝试用 MaxMind 本地 mmdb 解析 IP，成功返回 result，失败返回 false。
        /// </summary>
        private bool TryResolveLocal(string ip, out GeoIpLookupResult result)
        {
            result = null;
            // The first call opens the reader; later calls reuse that outcome, including a failed
            // one.
            if (!_mmdbTried) {
                InitMmdbReader();
            }

            if (!_mmdbAvailable || _mmdbReader == null) {
                return false;
            }

            try {
                // Any exception from the lookup or the code below is caught at the end, and
                // ResolveAsync then tries the remote service.
                CityResponse response = _mmdbReader.City(ip);
                if (response == null) {
                    return false;
                }

                // The ISO code "CN" becomes "中国"; other codes, such as "US", stay as codes.
                string country = ChinaProvinceMapper.NormalizeCountry(
                    response.Country?.IsoCode ?? string.Empty);

                // MaxMind 省/州，用 Names["zh-CN"] 取中文名
                string provinceEn = response.MostSpecificSubdivision?.Name ?? response.MostSpecificSubdivision?.IsoCode ?? string.Empty;
                string provinceCn = string.Empty;
                string cityCn = string.Empty;

                // TryGetValue leaves the string null when the key is absent, which is why each
                // miss is tested with IsNullOrWhiteSpace before plain "zh" is tried.
                if (response.MostSpecificSubdivision?.Names != null) {
                    response.MostSpecificSubdivision.Names.TryGetValue("zh-CN", out provinceCn);
                    if (string.IsNullOrWhiteSpace(provinceCn)) {
                        response.MostSpecificSubdivision.Names.TryGetValue("zh", out provinceCn);
                    }
                }

                if (response.City?.Names != null) {
                    response.City.Names.TryGetValue("zh-CN", out cityCn);
                    if (string.IsNullOrWhiteSpace(cityCn)) {
                        response.City.Names.TryGetValue("zh", out cityCn);
                    }
                }

                // The Chinese subdivision name is used only for China, whose table holds Chinese
                // and Latin keys. Elsewhere the English name or ISO code is passed, and Normalize
                // turns any non-China country into "海外" anyway.
                string province = !string.IsNullOrWhiteSpace(provinceCn) &&
                                  ChinaProvinceMapper.IsChina(country) ?
                                      provinceCn :
                                      provinceEn;

                // City prefers the Chinese name, then the database's default name, then "未知", for
                // every country.
                string city = string.IsNullOrWhiteSpace(cityCn) ?
                                  response.City?.Name ?? "未知" :
                                  cityCn;

                result = new GeoIpLookupResult {
                    Ip = ip,
                    Country = string.IsNullOrWhiteSpace(country) ? "未知" : country,
                    Province = ChinaProvinceMapper.Normalize(country, province),
                    City = string.IsNullOrWhiteSpace(city) ? "未知" : city,
                    Source = "GeoLite2-mmdb",
                    ResolvedAtUtc = DateTime.UtcNow,
                };
                return true;
            } catch (Exception ex) {
                Logger.Debug(ex, "MaxMind local lookup failed for IP " + ip + ", falling back to remote.");
                return false;
            }
        }

        /// <summary>
        /// 初始化 MaxMind mmdb 读取器，检测文件存在则加载。
        /// </summary>
        private void InitMmdbReader()
        {
            // The flags are set before the attempt, so an exception or a missing file leaves the
            // reader marked as tried and unavailable.
            _mmdbTried = true;
            _mmdbAvailable = false;

            try {
                string mmdbPath = GetMmdbPath();
                if (string.IsNullOrWhiteSpace(mmdbPath) || !File.Exists(mmdbPath)) {
                    Logger.Info("MaxMind GeoLite2-City.mmdb not found at: " +
                        (string.IsNullOrWhiteSpace(mmdbPath) ? "(null)" : mmdbPath) +
                        ". Using remote API fallback.");
                    return;
                }

                // Memory-mapped mode reads the file through the operating system's paging rather
                // than loading it whole into managed memory.
                _mmdbReader = new DatabaseReader(mmdbPath, FileAccessMode.MemoryMapped);
                _mmdbAvailable = true;
                _mmdbLoadedAtUtc = DateTime.UtcNow;
                Logger.Info("MaxMind GeoLite2-City.mmdb loaded successfully from: " + mmdbPath);
            } catch (Exception ex) {
                Logger.Warn(ex, "Failed to load MaxMind GeoLite2-City.mmdb, using remote API fallback.");
                _mmdbReader = null;
                _mmdbAvailable = false;
            }
        }

        /// <summary>
        /// mmdb 文件路径：优先 {BaseDirectory}/GeoLite2-City.mmdb，
        /// 其次 {BaseDirectory}/Web/GeoLite2-City.mmdb，
        /// 再次 {BaseDirectory}/Data/GeoLite2-City.mmdb。
        /// </summary>
        internal static string GetMmdbPath()
        {
            try {
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;

                string[] candidates = {
                    Path.Combine(baseDir, "GeoLite2-City.mmdb"),
                    Path.Combine(baseDir, "Web", "GeoLite2-City.mmdb"),
                    Path.Combine(baseDir, "Data", "GeoLite2-City.mmdb"),
                };

                // Returns the first of the three locations that exists.
                foreach (string candidate in candidates) {
                    if (File.Exists(candidate)) {
                        return candidate;
                    }
                }

                // When none exists, the root path is still returned, and InitMmdbReader logs it as
                // not found.
                return candidates[0]; // 默认路径
            } catch {
                return null;
            }
        }

        /// <summary>
        /// 是否使用本地 mmdb 解析。
        /// </summary>
        internal bool IsMmdbAvailable => _mmdbAvailable;

        /// <summary>
        /// mmdb 数据源描述。
        /// </summary>
        internal string MmdbSourceInfo
        {
            get
            {
                // The load time shown is in UTC, taken when InitMmdbReader last succeeded.
                if (!_mmdbAvailable) return "远程 API (country.is)";
                return $"本地 GeoLite2 ({_mmdbLoadedAtUtc:yyyy-MM-dd HH:mm})";
            }
        }

        /// <summary>
        /// 重新加载 mmdb 文件（用于下载更新后刷新）。
        /// </summary>
        internal void ReloadMmdb()
        {
            // The old reader is detached before it is disposed. A dispose failure is ignored, and
            // the reload still runs.
            var oldReader = _mmdbReader;
            _mmdbTried = false;
            _mmdbAvailable = false;
            _mmdbReader = null;

            try {
                oldReader?.Dispose();
            } catch {
                // 忽略
            }

            // Reopens at once instead of waiting for the next lookup, so IsMmdbAvailable reflects
            // the new file as soon as this returns.
            InitMmdbReader();
        }

        private static async Task<GeoIpLookupResult> ResolveRemoteAsync(string ip)
        {
            try {
                // Adds TLS 1.2 to the process-wide protocol set without removing others, which
                // affects every later ServicePointManager connection in the process.
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                // The escaped IP is formatted into the configured URL, and both the connect and
                // read timeouts are 5000 ms.
                var request = WebRequest.CreateHttp(string.Format(ResolverUrlFormat, Uri.EscapeDataString(ip)));
                request.Method = "GET";
                request.Timeout = 5000;
                request.ReadWriteTimeout = 5000;
                request.UserAgent = "ASM-GeoTracker/1.0";
                request.Accept = "application/json";

                using (var response = (HttpWebResponse)await request.GetResponseAsync())
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream ?? Stream.Null, Encoding.UTF8)) {
                    string json = await reader.ReadToEndAsync();
                    // An empty body parses as an empty object. That gives country "未知" and,
                    // through Normalize with an empty country, province "未知".
                    var root = JObject.Parse(string.IsNullOrWhiteSpace(json) ? "{}" : json);
                    // Only "country", "city" and "subdivision" are read. Each may be a string or
                    // an object, and ExtractValue handles both.
                    string country = ChinaProvinceMapper.NormalizeCountry(ExtractValue(root["country"]));
                    string city = ExtractValue(root["city"]);
                    string provinceRaw = ExtractValue(root["subdivision"]);
                    return new GeoIpLookupResult {
                        Ip = ip,
                        Country = string.IsNullOrWhiteSpace(country) ? "未知" : country,
                        Province = ChinaProvinceMapper.Normalize(country, provinceRaw),
                        City = string.IsNullOrWhiteSpace(city) ? "未知" : city,
                        Source = "country.is",
                        ResolvedAtUtc = DateTime.UtcNow,
                    };
                }
            } catch (Exception ex) {
                // Any failure, including a non-success status that GetResponseAsync raises as a
                // WebException, gives the "fallback" result, which ResolveAsync does not cache.
                Logger.Warn(ex, "Failed to resolve geo location for IP " + ip + ".");
                return BuildUnknown(ip);
            }
        }

        private static string ExtractValue(JToken token)
        {
            // Null and undefined give an empty string, and strings come back as they are. Objects
            // are searched for a name under name, zh-CN, zh_CN, zh and en, then the same keys
            // under "names". Any other token, such as a number, becomes its text.
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined) {
                return string.Empty;
            }

            if (token.Type == JTokenType.String) {
                return token.Value<string>() ?? string.Empty;
            }

            if (token.Type == JTokenType.Object) {
                return token["name"]?.Value<string>() ??
                       token["zh-CN"]?.Value<string>() ??
                       token["zh_CN"]?.Value<string>() ??
                       token["zh"]?.Value<string>() ??
                       token["en"]?.Value<string>() ??
                       token["names"]?["zh-CN"]?.Value<string>() ??
                       token["names"]?["zh_CN"]?.Value<string>() ??
                       token["names"]?["zh"]?.Value<string>() ??
                       token["names"]?["en"]?.Value<string>() ??
                       string.Empty;
            }

            return token.ToString();
        }

        private static GeoIpLookupResult BuildUnknown(string ip)
        {
            // The "fallback" Source is the marker ResolveAsync checks to skip caching, so this
            // value must stay as it is.
            return new GeoIpLookupResult {
                Ip = ip ?? string.Empty,
                Country = "未知",
                Province = "未知",
                City = "未知",
                Source = "fallback",
                ResolvedAtUtc = DateTime.UtcNow,
            };
        }
    }
}
