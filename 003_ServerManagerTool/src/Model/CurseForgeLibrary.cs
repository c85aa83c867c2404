/*
 * Plain data classes with no logic that describe a library of installed mods. The root holds a
 * list of per-mod records, and each record points to project details, the installed file and the
 * latest file, which in turn nest categories, authors, hashes, game versions and modules. Every
 * member is a public auto-property with lowercase or oddly cased names such as iD and uRL. Dates
 * are kept as strings. CurseForgeUtils.GetCurseForgeModDetails reads details.iD, name, summary,
 * downloadCount and installedFile.fileDate from these records.
 */
using System.Collections.Generic;

namespace ServerManagerTool.Model {
    /// <summary>
    /// Root object whose single member is the list of per-mod records.
    /// </summary>
    public class CurseForgeLibrary {
        public List<CurseForgeModInfo> installedMods { get; set; }
    }

    public class CurseForgeModInfo {
        /// <summary>
        /// Kept as a string, while the nested details.iD is a long; the lookup in CurseForgeUtils
        /// matches on details.iD, not on this value.
        /// </summary>
        public string iD { get; set; }
        public string dateInstalled { get; set; }
        public string dateUpdated { get; set; }
        public string status { get; set; }
        public string pathOnDisk { get; set; }
        public bool enabled { get; set; }
        public bool unmanaged { get; set; }
        /// <summary>
        /// A record whose details is null can never be matched by CurseForgeUtils, because its
        /// lookup requires non-null details.
        /// </summary>
        public CurseForgeModDetails details { get; set; }
        /// <summary>
        /// When null, CurseForgeUtils reports time_updated as 0; otherwise this file's fileDate
        /// string supplies that value.
        /// </summary>
        public CurseForgeInstalledFile installedFile { get; set; }
        /// <summary>
        /// Typed with the same class used for the entries of details.latestFiles, while
        /// installedFile uses CurseForgeInstalledFile.
        /// </summary>
        public CurseForgeLatestFile latestUpdatedFile { get; set; }
        public bool dynamicContent { get; set; }
        public int loadOrder { get; set; }
        public string preInstallStatus { get; set; }
    }

    public class CurseForgeModDetails {
        /// <summary>
        /// Compared as text: CurseForgeUtils turns this long into its decimal string and tests
        /// equality with each requested id, so a requested "0123" does not match an iD of 123.
        /// </summary>
        public long iD { get; set; }
        public int gameId { get; set; }
        public int gamePopularityRank { get; set; }
        /// <summary>
        /// Becomes the response title, as summary becomes the description, each replaced by an
        /// empty string when null.
        /// </summary>
        public string name { get; set; }
        public string slug { get; set; }
        public CurseForgeLinks links { get; set; }
        public string summary { get; set; }
        public string status { get; set; }
        /// <summary>
        /// Copied into both subscriptions and lifetime_subscriptions of the response entry, or 0
        /// there when details is null.
        /// </summary>
        public int downloadCount { get; set; }
        public bool isFeatured { get; set; }
        public int classId { get; set; }
        public int primaryCategoryId { get; set; }
        public List<CurseForgeCategory> categories { get; set; }
        public List<CurseForgeAuthor> authors { get; set; }
        public CurseForgeLogo logo { get; set; }
        /// <summary>
        /// Elements are held as plain objects, so their inner structure is not mapped to typed
        /// members; the same holds for videos and for the dependencies lists of the file classes.
        /// </summary>
        public List<object> screenshots { get; set; }
        public List<object> videos { get; set; }
        public int mainFileId { get; set; }
        public List<CurseForgeLatestFile> latestFiles { get; set; }
        public List<CurseForgeLatestFileIndex> latestFilesIndexes { get; set; }
        /// <summary>
        /// Dates stay as strings; CurseForgeUtils converts only installedFile.fileDate, through
        /// ModUtils.ParseCurseForgeFileDate.
        /// </summary>
        public string dateCreated { get; set; }
        public string dateModified { get; set; }
        public string dateReleased { get; set; }
        public bool allowModDistribution { get; set; }
        public bool isAvailable { get; set; }
        public CurseForgeRatingDetails ratingDetails { get; set; }
    }

    public class CurseForgeLinks {
        public string websiteUrl { get; set; }
        public string wikiUrl { get; set; }
        public string issuesUrl { get; set; }
        public string sourceUrl { get; set; }
        public string modManagementUrl { get; set; }
    }

    public class CurseForgeCategory {
        public int iD { get; set; }
        public int gameId { get; set; }
        public string name { get; set; }
        public string slug { get; set; }
        public string uRL { get; set; }
        public string iconUrl { get; set; }
        public string dateModified { get; set; }
        public bool isClass { get; set; }
        public int classId { get; set; }
        public int parentCategoryId { get; set; }
        public int displayIndex { get; set; }
    }

    public class CurseForgeAuthor {
        public long iD { get; set; }
        public string name { get; set; }
        public string uRL { get; set; }
    }

    public class CurseForgeLogo {
        public int iD { get; set; }
        public int modId { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string thumbnailUrl { get; set; }
        public string uRL { get; set; }
        public int session { get; set; }
    }

    public class CurseForgeLatestFile {
        public int iD { get; set; }
        public int gameId { get; set; }
        public int modId { get; set; }
        public bool isAvailable { get; set; }
        public string displayName { get; set; }
        public string filename { get; set; }
        public string releaseType { get; set; }
        public string fileStatus { get; set; }
        /// <summary>
        /// Each hash pairs a value with the name of its algorithm, both as strings.
        /// </summary>
        public List<CurseForgeHash> hashes { get; set; }
        public string fileDate { get; set; }
        public long fileLength { get; set; }
        public long fileSizeOnDisk { get; set; }
        public int downloadCount { get; set; }
        public string downloadUrl { get; set; }
        public List<string> gameVersions { get; set; }
        public List<CurseForgeSortableGameVersion> sortableGameVersions { get; set; }
        public List<object> dependencies { get; set; }
        public bool exposeAsAlternative { get; set; }
        public int parentProjectFileId { get; set; }
        public int alternateFileId { get; set; }
        public bool isServerPack { get; set; }
        public int serverPackFileId { get; set; }
        public long fileFingerprint { get; set; }
        public List<CurseForgeModule> modules { get; set; }
        public CurseForgeCookingInfo cookingInfo { get; set; }
    }

    public class CurseForgeHash {
        public string value { get; set; }
        public string algo { get; set; }
    }

    public class CurseForgeSortableGameVersion {
        public string gameVersionName { get; set; }
        public string gameVersionPadded { get; set; }
        public string gameVersion { get; set; }
        public string gameVersionReleaseDate { get; set; }
        public int gameVersionTypeId { get; set; }
    }

    public class CurseForgeModule {
        public string name { get; set; }
        public long fingerprint { get; set; }
    }

    public class CurseForgeCookingInfo {
        public string cookerVersion { get; set; }
    }

    public class CurseForgeLatestFileIndex {
        public string gameVersion { get; set; }
        public int fileId { get; set; }
        public string filename { get; set; }
        public string releaseType { get; set; }
        public int gameVersionTypeId { get; set; }
        public string modLoader { get; set; }
    }

    public class CurseForgeRatingDetails {
        public double rating { get; set; }
        public int totalRatings { get; set; }
        public int positiveRatings { get; set; }
        public string score { get; set; }
    }

    /// <summary>
    /// Declares the same 25 members as CurseForgeLatestFile but is a separate type, so an instance
    /// of one cannot be assigned to the other without copying members.
    /// </summary>
    public class CurseForgeInstalledFile {
        public int iD { get; set; }
        public int gameId { get; set; }
        public int modId { get; set; }
        public bool isAvailable { get; set; }
        public string displayName { get; set; }
        public string filename { get; set; }
        public string releaseType { get; set; }
        public string fileStatus { get; set; }
        public List<CurseForgeHash> hashes { get; set; }
        public string fileDate { get; set; }
        public long fileLength { get; set; }
        public long fileSizeOnDisk { get; set; }
        public int downloadCount { get; set; }
        public string downloadUrl { get; set; }
        public List<string> gameVersions { get; set; }
        public List<CurseForgeSortableGameVersion> sortableGameVersions { get; set; }
        public List<object> dependencies { get; set; }
        public bool exposeAsAlternative { get; set; }
        public int parentProjectFileId { get; set; }
        public int alternateFileId { get; set; }
        public bool isServerPack { get; set; }
        public int serverPackFileId { get; set; }
        public long fileFingerprint { get; set; }
        public List<CurseForgeModule> modules { get; set; }
        public CurseForgeCookingInfo cookingInfo { get; set; }
    }
}
