/*
 * Turns a country and province pair into one Chinese display label. The usual spellings of China
 * become "中国", and any other non-empty country gives the overseas label "海外". For China, the
 * province text is looked up in a fixed table of short Chinese, full Chinese and Latin names and
 * returned in its full form. Names the table lacks are kept only if they already carry an
 * administrative suffix.
 */
using System;
using System.Collections.Generic;

namespace ServerManagerTool.Lib.WebControl
{
    internal static class ChinaProvinceMapper
    {
        /// <summary>
        /// Keys compare ignoring case, so "Beijing" and "BEIJING" both hit the "beijing" entry.
        /// Each region has its short name, full name and a Latin spelling. "shanxi" and "shaanxi"
        /// are separate keys that lead to different provinces.
        /// </summary>
        private static readonly Dictionary<string, string> ProvinceMap =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
                ["北京"] = "北京市",
                ["北京市"] = "北京市",
                ["beijing"] = "北京市",
                ["天津"] = "天津市",
                ["天津市"] = "天津市",
                ["tianjin"] = "天津市",
                ["上海"] = "上海市",
                ["上海市"] = "上海市",
                ["shanghai"] = "上海市",
                ["重庆"] = "重庆市",
                ["重庆市"] = "重庆市",
                ["chongqing"] = "重庆市",
                ["河北"] = "河北省",
                ["河北省"] = "河北省",
                ["hebei"] = "河北省",
                ["山西"] = "山西省",
                ["山西省"] = "山西省",
                ["shanxi"] = "山西省",
                ["辽宁"] = "辽宁省",
                ["辽宁省"] = "辽宁省",
                ["liaoning"] = "辽宁省",
                ["吉林"] = "吉林省",
                ["吉林省"] = "吉林省",
                ["jilin"] = "吉林省",
                ["黑龙江"] = "黑龙江省",
                ["黑龙江省"] = "黑龙江省",
                ["heilongjiang"] = "黑龙江省",
                ["江苏"] = "江苏省",
                ["江苏省"] = "江苏省",
                ["jiangsu"] = "江苏省",
                ["浙江"] = "浙江省",
                ["浙江省"] = "浙江省",
                ["zhejiang"] = "浙江省",
                ["安徽"] = "安徽省",
                ["安徽省"] = "安徽省",
                ["anhui"] = "安徽省",
                ["福建"] = "福建省",
                ["福建省"] = "福建省",
                ["fujian"] = "福建省",
                ["江西"] = "江西省",
                ["江西省"] = "江西省",
                ["jiangxi"] = "江西省",
                ["山东"] = "山东省",
                ["山东省"] = "山东省",
                ["shandong"] = "山东省",
                ["河南"] = "河南省",
                ["河南省"] = "河南省",
                ["henan"] = "河南省",
                ["湖北"] = "湖北省",
                ["湖北省"] = "湖北省",
                ["hubei"] = "湖北省",
                ["湖南"] = "湖南省",
                ["湖南省"] = "湖南省",
                ["hunan"] = "湖南省",
                ["广东"] = "广东省",
                ["广东省"] = "广东省",
                ["guangdong"] = "广东省",
                ["海南"] = "海南省",
                ["海南省"] = "海南省",
                ["hainan"] = "海南省",
                ["四川"] = "四川省",
                ["四川省"] = "四川省",
                ["sichuan"] = "四川省",
                ["贵州"] = "贵州省",
                ["贵州省"] = "贵州省",
                ["guizhou"] = "贵州省",
                ["云南"] = "云南省",
                ["云南省"] = "云南省",
                ["yunnan"] = "云南省",
                ["陕西"] = "陕西省",
                ["陕西省"] = "陕西省",
                ["shaanxi"] = "陕西省",
                ["甘肃"] = "甘肃省",
                ["甘肃省"] = "甘肃省",
                ["gansu"] = "甘肃省",
                ["青海"] = "青海省",
                ["青海省"] = "青海省",
                ["qinghai"] = "青海省",
                ["台湾"] = "台湾省",
                ["台湾省"] = "台湾省",
                ["taiwan"] = "台湾省",
                ["taiwan province of china"] = "台湾省",
                ["内蒙古"] = "内蒙古自治区",
                ["内蒙古自治区"] = "内蒙古自治区",
                ["inner mongolia"] = "内蒙古自治区",
                ["广西"] = "广西壮族自治区",
                ["广西壮族自治区"] = "广西壮族自治区",
                ["guangxi"] = "广西壮族自治区",
                ["西藏"] = "西藏自治区",
                ["西藏自治区"] = "西藏自治区",
                ["tibet"] = "西藏自治区",
                ["宁夏"] = "宁夏回族自治区",
                ["宁夏回族自治区"] = "宁夏回族自治区",
                ["ningxia"] = "宁夏回族自治区",
                ["新疆"] = "新疆维吾尔自治区",
                ["新疆维吾尔自治区"] = "新疆维吾尔自治区",
                ["xinjiang"] = "新疆维吾尔自治区",
                ["香港"] = "香港特别行政区",
                ["香港特别行政区"] = "香港特别行政区",
                ["hong kong"] = "香港特别行政区",
                ["澳门"] = "澳门特别行政区",
                ["澳门特别行政区"] = "澳门特别行政区",
                ["macau"] = "澳门特别行政区",
                ["macao"] = "澳门特别行政区",
            };

        public static string Normalize(string country, string province)
        {
            string normalizedCountry = NormalizeCountry(country);
            // The province is only trimmed, with no other cleanup, so "Guangdong Province" misses
            // the table.
            string normalizedProvince = (province ?? string.Empty).Trim();
            // Outside China the province is ignored: an empty country gives "未知" (unknown), and
            // anything else gives "海外".
            if (!IsChina(normalizedCountry)) {
                return string.IsNullOrWhiteSpace(normalizedCountry) ? "未知" : "海外";
            }

            // "中国-未知地区" marks a Chinese address whose region could not be named.
            if (string.IsNullOrWhiteSpace(normalizedProvince)) {
                return "中国-未知地区";
            }

            // Example: "guangdong" gives "广东省".
            if (ProvinceMap.TryGetValue(normalizedProvince, out string mapped)) {
                return mapped;
            }

            // Names not in the table are kept if they already end in one of the four suffixes, so
            // "苏州市" comes back unchanged. "Guangdong Province" has none of them and becomes
            // "中国-未知地区".
            return normalizedProvince.EndsWith("省", StringComparison.OrdinalIgnoreCase) ||
                   normalizedProvince.EndsWith("市", StringComparison.OrdinalIgnoreCase) ||
                   normalizedProvince.EndsWith("自治区", StringComparison.OrdinalIgnoreCase) ||
                   normalizedProvince.EndsWith("特别行政区", StringComparison.OrdinalIgnoreCase) ?
                       normalizedProvince :
                       "中国-未知地区";
        }

        /// <summary>
        /// Trims the input and maps "CN", "China" and "中国" (ignoring case) to "中国". A blank input
        /// gives an empty string; anything else, such as "US", is returned trimmed but otherwise
        /// unchanged.
        /// </summary>
        public static string NormalizeCountry(string country)
        {
            string normalized = (country ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(normalized)) {
                return string.Empty;
            }

            if (string.Equals(normalized, "CN", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(normalized, "China", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(normalized, "中国", StringComparison.OrdinalIgnoreCase)) {
                return "中国";
            }

            return normalized;
        }

        /// <summary>
        /// Accepts raw or already normalized input, since "中国" maps to itself.
        /// </summary>
        public static bool IsChina(string country)
        {
            return string.Equals(NormalizeCountry(country), "中国", StringComparison.OrdinalIgnoreCase);
        }
    }
}
