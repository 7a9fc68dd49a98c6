/*
 * Keeps a local set of AssetBundles in step with a published XML bundle list, then loads assets
 * and scenes from those bundles. StartUpdateAllBundles runs UpdateAllBundle, and only one run can
 * be active at a time. On mobile players that run refreshes the app version record in persistent
 * storage, picks a local folder and a source URL, and fetches the list. It then downloads every
 * bundle whose file is missing or whose CRC differs, and finally reads the AssetBundleManifest. In
 * Temp mode it reads the list and manifest straight from the build output folder. LoadObject and
 * the scene loaders use the manifest and list to map a path to a bundle. Opened bundles are cached
 * in a static dictionary, so the update must have run before anything is loaded.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BrareRa;

public class BundleManager : ManagerBase<BundleManager>
{
    /// <summary>
    /// Folder under StreamingAssets that holds the shipped bundles when they are copied from the
    /// app instead of downloaded.
    /// </summary>
    public const string AssetBundlesOutputPath = "AssetBundles";
    /// <summary>
    /// File name of the XML bundle list, used under both local folders and on the download URL.
    /// </summary>
    public const string AssetBundlesInfo = "BundleInfo.xml";
    /// <summary>
    /// File name of the app version record, read from StreamingAssets and kept as a copy under
    /// persistentDataPath.
    /// </summary>
    public const string AppVersion = "AppVersion.xml";

    public enum LoadPathType
    {
        Editor,
        Temp,
        Local
    }

    /// <summary>
    /// Public status text; each update step overwrites it, and during downloads it holds counts
    /// such as "3/10".
    /// </summary>
    public string log = "None";

    /// <summary>
    /// Keeps a second update coroutine from starting; it is cleared only when UpdateAllBundle
    /// reaches its end.
    /// </summary>
    private bool m_Updating = false;

    /// <summary>
    /// True while LoadLevel is working through its scene sequence.
    /// </summary>
    public bool loading = false;
    private AsyncOperation m_LevelAsync;
    /// <summary>
    /// Stored as floats so the divisions in GetLevelProgress do not truncate.
    /// </summary>
    private float m_CurLevelNum = 0;
    private float m_AllLvelNum = 0;

    /// <summary>
    /// Fraction of bundles downloaded, measured against the whole info list rather than the stale
    /// list. For example, with 2 stale bundles out of 10 it rises to 0.2 at most.
    /// </summary>
    public float downloadProgress = 0;

    /// <summary>
    /// One-based index of the bundle being downloaded; -1 before the download loop starts.
    /// </summary>
    private int m_BundleCount = -1;

    /// <summary>
    /// Load mode for non-mobile players; Temp reads bundles from the project's build output folder.
    /// </summary>
    private static LoadPathType m_LoadPathType = LoadPathType.Temp;
    /// <summary>
    /// Fixed to Android, so LoadPlatform names the Android folder and manifest bundle whatever the
    /// running platform.
    /// </summary>
    private static RuntimePlatform m_LoadPlatform = RuntimePlatform.Android;
    /// <summary>
    /// Cache of opened bundles keyed by bundle name; it is static, so every instance shares it.
    /// </summary>
    private static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();

    /// <summary>
    /// Stays empty until an update or DownloadBundleInfo fills it from the XML list.
    /// </summary>
    private static BundleInfoItem[] m_InfoList = new BundleInfoItem[] { };
    /// <summary>
    /// Both are set only by UpdateAllBundle in Local mode and stay empty before that.
    /// </summary>
    private static string m_LocalPath = string.Empty;
    private static string m_DownloadURL = string.Empty;

    /// <summary>
    /// Android, iPhone and WP8 players always load from persistent storage; all other platforms use
    /// the configured mode.
    /// </summary>
    public static LoadPathType LoadType()
    {
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.WP8Player)
        {
            return LoadPathType.Local;
        }
        else
        {
            return m_LoadPathType;
        }
    }

    /// <summary>
    /// Maps the fixed platform to its bundle folder name; any other value returns null, which
    /// string concatenation turns into an empty path segment.
    /// </summary>
    private static string LoadPlatform()
    {
        switch (m_LoadPlatform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.OSXWebPlayer:
                return "WebPlayer";
            case RuntimePlatform.WindowsPlayer:
                return "Windows";
            case RuntimePlatform.OSXPlayer:
                return "OSX";
        }
        return null;
    }

    #region 路径

    public bool Updating
    {
        get { return m_Updating; }
    }

    /// <summary>
    /// Resolves to &lt;project&gt;/AssetBundles/&lt;platform&gt;, a sibling of the Assets folder.
    /// </summary>
    public static string TempPath
    {
        get { return Application.dataPath + "/../AssetBundles/" + LoadPlatform(); }
    }

    public static string TempInfoPath
    {
        get { return TempPath + "/" + AssetBundlesInfo; }
    }

    public static string LocalPath
    {
        get { return m_LocalPath; }
    }

    public static string LocalInfoPath
    {
        get { return LocalPath + "/" + AssetBundlesInfo; }
    }

    public static string DownloadURL
    {
        get { return m_DownloadURL; }
    }

    /// <summary>
    /// The version number is appended directly after the file name with no separator, so version 7
    /// requests ".../BundleInfo.xml7".
    /// </summary>
    public static string DownloadInfoURL
    {
        get { return m_DownloadURL + "/" + AssetBundlesInfo + GetAppVersion(); }
    }

    public static string StreamingURL
    {
        get { return Application.streamingAssetsPath + "/" + AssetBundlesOutputPath; }
    }

    #endregion

    #region 版本

    /// <summary>
    /// Copies the shipped version record to tempAppVersion.xml and waits until it is written. If a
    /// previous record exists and its version name differs, it deletes that version's bundle
    /// folder. Finally it replaces the record with the copy.
    /// </summary>
    IEnumerator CheckAppVersion()
    {
        string temp = Application.persistentDataPath + "/tempAppVersion.xml";
        string current = Application.persistentDataPath + "/" + AppVersion;

        yield return CopyAppVersion(AppVersion, "tempAppVersion.xml");

        if (File.Exists(current))
        {
            AppData tempData = Deserialize<AppData>(temp);
            AppData currentData = Deserialize<AppData>(current);

            string localPath = string.Format(Application.persistentDataPath + "/0/{0}",
                currentData.info.versionName.Split('.')[3]);
            if (currentData.info.versionName != tempData.info.versionName &&
                Directory.Exists(localPath))
            {
                Directory.Delete(localPath, true);
            }
        }

        // File.Move fails when the destination already exists, so the old record is deleted first.
        if (File.Exists(current))
        {
            File.Delete(current);
        }
        File.Move(temp, current);
        Debug.LogWarning(File.Exists(current));
    }

    IEnumerator CopyAppVersion(string inName, string outName)
    {
        yield return new WaitForSeconds(0.5f);

        string inFile = Application.streamingAssetsPath + "/" + inName;
        if (!inFile.Contains("://"))
        {
            inFile = "file://" + inFile;
        }
        string outFile = Application.persistentDataPath + "/" + outName;

        if (File.Exists(outFile))
        {
            File.Delete(outFile);
        }

        WWW data = new WWW(inFile);
        bool boo = true;
        while (boo)
        {
            if (data.isDone)
            {
                File.WriteAllBytes(outFile, data.bytes);
                boo = false;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Re-reads the record from disk on each call and returns its fourth version part as an
    /// integer, or 0 when no record exists.
    /// </summary>
    public static int GetAppVersion()
    {
        if (GetAppInfo() == null)
        {
            return 0;
        }
        return int.Parse(GetAppInfo().versionName.Split('.')[3]);
    }

    public static void SetAppVersion(int[] args)
    {
        GetAppInfo();

        string v = string.Empty;

        for (int i = 0; i < GetAppInfo().versionName.Split('.').Length; i++)
        {
            v += (int.Parse(GetAppInfo().versionName.Split('.')[i]) + args[i]).ToString() + (i < 3 ? "." : string.Empty);
        }

        m_AppData.info.versionName = v;
        SaveAppInfo();
    }

    #endregion

    /// <summary>
    /// Cached record; it keeps its previous value when the file is missing on a re-read.
    /// </summary>
    private static AppData m_AppData = null;

    /// <summary>
    /// With update true (the default) the record is re-read from disk each time; it returns null
    /// when no record has ever been read.
    /// </summary>
    public static AppDataInfo GetAppInfo(bool update = true)
    {
        if (m_AppData == null || update)
        {
            string url = string.Empty;

            url = Application.persistentDataPath + "/" + AppVersion;

            if (File.Exists(url))
            {
                m_AppData = Deserialize<AppData>(url);
            }
        }
        if (m_AppData == null)
        {
            return null;
        }
        return m_AppData.info;
    }

    /// <summary>
    /// Stores the isLogic flag, which UpdateAllBundle uses to choose the remote URL over
    /// StreamingAssets.
    /// </summary>
    public static void SaveAppInfo(bool logic)
    {
        GetAppInfo();

        m_AppData.info.isLogic = logic;
        SaveAppInfo();
    }

    /// <summary>
    /// Writes to persistentDataPath in Local mode and into StreamingAssets otherwise.
    /// </summary>
    private static void SaveAppInfo()
    {
        string url = string.Empty;

        if (LoadType() == LoadPathType.Local)
        {
            url = Application.persistentDataPath + "/" + AppVersion;
        }
        else
        {
            url = Application.streamingAssetsPath + "/" + AppVersion;
        }

        Serialize<AppData>(m_AppData, url);
    }

    /// <summary>
    /// Set by GetAssetBundleManifest; LoadAssetBundleInternal uses it without a null check.
    /// </summary>
    private static AssetBundleManifest m_AssetBundleManifest = null;

    /// <summary>
    /// Returns null when the list file is absent, and callers read itemList from the result
    /// directly.
    /// </summary>
    public static BundleInfoData GetBundleInfo()
    {
        string path = string.Empty;
        if (LoadType() == LoadPathType.Local)
        {
            path = LocalInfoPath;
        }
        else 
        {
            path = TempInfoPath;
        }

        if (File.Exists(path))
        {
            return Deserialize<BundleInfoData>(path);
        }
        return null;
    }

    /// <summary>
    /// The resolver is null so the reader does not fetch external resources the XML refers to. Any
    /// exception is logged and default(T) is returned, which is null for class types.
    /// </summary>
    public static T Deserialize<T>(string path)
    {
        try
        {
            using (StreamReader reader = new StreamReader(path))
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                {
                    return (T)xs.Deserialize(xmlReader);
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message + "\n" + ex.StackTrace);
        }
        return default(T);
    }

    /// <summary>
    /// Failures are only logged, so callers cannot tell whether the file was written.
    /// </summary>
    public static void Serialize<T>(object obj, string path)
    {
        try
        {
            using (StreamWriter writer = new StreamWriter(path))
            {
                XmlSerializer xs = new XmlSerializer(typeof(T));
                xs.Serialize(writer, obj);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// Downloads the LZMA-compressed list to a .temp file, decompresses it to the local path,
    /// deletes the temp file, then reloads m_InfoList from disk. On a request error m_InfoList
    /// keeps its previous contents.
    /// </summary>
    IEnumerator DownloadBundleInfo()
    {
        log = "Download xml start!";

        string inPath = DownloadInfoURL;
        string outPath = LocalInfoPath;

        WWW www = new WWW(inPath);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(www.error);
            yield break;
        }

        byte[] data = www.bytes;
        
        Utils.CheckFileDirectory(outPath);

        File.WriteAllBytes(outPath + ".temp", data);
        Utils.DecompressFileLZMA(outPath + ".temp", outPath);
        File.Delete(outPath + ".temp");

        m_InfoList = GetBundleInfo().itemList;

        log = "Download xml conplete!";
    }

    /// <summary>
    /// Each item needs two requests: first its .manifest file, then the bundle itself, each with
    /// the item's CRC appended to the URL and decompressed from LZMA. A failed manifest request
    /// skips the bundle as well; failures are logged and the loop moves on.
    /// </summary>
    IEnumerator DownloadUrlAsset(BundleInfoItem[] list)
    {
        log = "Download asset start!";

        m_BundleCount = -1;

        for (int i = 0; i < list.Length; i++)
        {
            m_BundleCount = i + 1;

            m_CurBundleItem = list[i];

            string path = m_CurBundleItem.name;
            string inPath = m_DownloadURL + "/" + path + ".manifest" + m_CurBundleItem.crc; ;
            string outPath = m_LocalPath + "/" + path + ".manifest";

            // Names that resolve outside the local folder, such as ones containing "..", are
            // skipped before anything is written.
            if (string.IsNullOrEmpty(path) ||
                !IsInsideFolder(m_LocalPath, outPath) ||
                !IsInsideFolder(m_LocalPath, m_LocalPath + "/" + path))
            {
                Debug.LogWarning("Skip bundle with invalid name: " + path);
                continue;
            }

            WWW www = new WWW(inPath);

            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning(www.error);
                continue;
            }

            byte[] data = www.bytes;

            Utils.CheckFileDirectory(outPath);

            File.WriteAllBytes(outPath + ".temp", data);
            Utils.DecompressFileLZMA(outPath + ".temp", outPath);
            File.Delete(outPath + ".temp");

            inPath = m_DownloadURL + "/" + path + m_CurBundleItem.crc;
            outPath = m_LocalPath + "/" + path;

            www = new WWW(inPath);

            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning(www.error);
                continue;
            }

            data = www.bytes;

            Utils.CheckFileDirectory(outPath);

            File.WriteAllBytes(outPath + ".temp", data);
            Utils.DecompressFileLZMA(outPath + ".temp", outPath);
            File.Delete(outPath + ".temp");

            log = string.Format("{0}/{1}", m_BundleCount, m_InfoList.Length);

            downloadProgress = (i + 1) * 1f / m_InfoList.Length;
        }
    }

    /// <summary>
    /// Item currently being downloaded; shared static state read by the loop body.
    /// </summary>
    static BundleInfoItem m_CurBundleItem = null;

    /// <summary>
    /// Appends a separator to the root so that a sibling such as "/data/0/15x" does not match the
    /// root "/data/0/15". The comparison is ordinal and therefore case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string path)
    {
        string root = Path.GetFullPath(baseFolder).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, System.StringComparison.Ordinal);
    }

    /// <summary>
    /// Opens the bundle named after the platform at the folder root and takes its
    /// AssetBundleManifest. It then unloads the bundle with false, so the manifest object stays
    /// usable. On error the previous manifest is kept.
    /// </summary>
    IEnumerator GetAssetBundleManifest()
    {
        string url = string.Empty;
        if (LoadType() == LoadPathType.Local)
        {
            url = "file:///" + m_LocalPath;
        }
        else
        {
            url = "file:///" + TempPath;
        }

        string manifest = url + "/" + LoadPlatform();

        WWW www = new WWW(manifest);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            AssetBundle eab = www.assetBundle;
            m_AssetBundleManifest = eab.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
            eab.Unload(false);
        }
        Debug.Log(manifest);
    }

    /// <summary>
    /// Picks the first manifest bundle whose name, minus ".unity3d", appears in the lowercased path
    /// with "$" replaced by "_". Manifest order decides ties, so a short name contained in a longer
    /// one can win.
    /// </summary>
    private string LoadAssetBundleInternal(string path, int depth, out LoadedAssetBundle lab)
    {
        Debug.Log(path);

        string assetBundleName = m_AssetBundleManifest.GetAllAssetBundles().Where(o =>
        {
            return path.Replace("$", "_").ToLower().Contains(o.Replace(".unity3d", string.Empty));
        }).FirstOrDefault();

        if (string.IsNullOrEmpty(assetBundleName))
        {
            Debug.LogError("Dont find asset: " + path + "\n");
            lab = null;
            return null;
        }

        string[] dp = m_AssetBundleManifest.GetAllDependencies(assetBundleName);

        // Looking up a missing key yields a default pair whose Value is null, which sends the code
        // down the create branch.
        lab = m_LoadedAssetBundles.Where(o => o.Key == assetBundleName).FirstOrDefault().Value;

        if (lab == null || lab.assetBundle == null)
        {
            lab = new LoadedAssetBundle(null);

            lab.info = m_InfoList.Where(o => o.name == assetBundleName).FirstOrDefault();

            if (!m_LoadedAssetBundles.ContainsKey(lab.info.name))
            {
                m_LoadedAssetBundles.Add(lab.info.name, lab);
            }
            else
            {
                m_LoadedAssetBundles[lab.info.name] = lab;
            }
        }

        // Dependencies are loaded only for a top-level request. Each is opened through LoadObject
        // with depth 1, which opens the bundle without loading an asset. GetAllDependencies
        // already includes indirect ones, so one level is enough.
        if (lab.info != null && (dp != null && dp.Length > 0) && depth == 0)
        {
            foreach (var o in dp)
            {
                if (!m_LoadedAssetBundles.ContainsKey(o) || m_LoadedAssetBundles[o].assetBundle == null)
                {
                    LoadObject(o, typeof(Object), 1);
                }
            }
        }

        // Opens the bundle from disk only when it is listed and not already open.
        if (lab.assetBundle == null && lab.info != null)
        {
            GetBundle(lab);
        }

        return assetBundleName;
    }

    /// <summary>
    /// With all set, it unloads every open bundle but keeps objects already loaded from them,
    /// leaving the dictionary entries in place; otherwise it only frees unused assets.
    /// </summary>
    public void UnloadAllAssetBundle(bool all = false)
    {
        if (all)
        {
            foreach (var o in m_LoadedAssetBundles)
            {
                if (o.Value.assetBundle != null)
                {
                    o.Value.assetBundle.Unload(false);
                }
            }
        }
        else
        {
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Returns immediately while an update is already running.
    /// </summary>
    public void StartUpdateAllBundles()
    {
        if (!m_Updating)
        {
            m_Updating = true;
        }
        else
        {
            return;
        }

        StartCoroutine(UpdateAllBundle());
    }

    IEnumerator UpdateAllBundle()
    {
        string filepath = string.Empty;

        filepath = Application.persistentDataPath + "/" + AppVersion;

        log = "Check AppVersion";

        yield return CheckAppVersion();

        if (LoadType() == LoadPathType.Local)
        {
            log = "Get";
            log = GetAppInfo().appName;
            // Local bundles live in a folder named after the current version number.
            m_LocalPath = string.Format(Application.persistentDataPath + "/0/{0}", GetAppVersion());
            log = m_LocalPath;
            // isLogic chooses the remote URL; otherwise the shipped StreamingAssets bundles act as
            // the source.
            if (GetAppInfo().isLogic)
            {
                m_DownloadURL = string.Format("https://assets.example/game/assets/{0}/{1}/0/{2}",
                    GetAppInfo().appId, LoadPlatform(), GetAppVersion());
            }
            else
            {
                m_DownloadURL = StreamingURL;
                if (!m_DownloadURL.Contains("://"))
                {
                    m_DownloadURL = "file://" + m_DownloadURL;
                }
            }
            log = m_DownloadURL;

            log = "Load info";
            yield return DownloadBundleInfo();

            log = "Check local assets";
            // Only the bundle file is checked: an item is stale when the file is missing or its
            // CRC differs from the list.
            List<BundleInfoItem> list = new List<BundleInfoItem>();

            string outPath = string.Empty;
            uint crc = 0;

            foreach (var o in m_InfoList)
            {
                outPath = m_LocalPath + "/" + o.name;

                if (File.Exists(outPath))
                {
                    crc = Utils.CalcCRC(outPath);
                    if (crc != o.crc)
                    {
                        list.Add(o);
                    }
                }
                else
                {
                    list.Add(o);
                }
            }

            log = string.Format("{0}/{1}", list.Count, m_InfoList.Length);

            Debug.Log(log);

            log = "Download url assets";
            yield return DownloadUrlAsset(list.ToArray());

            log = "Load Manifest";
            yield return GetAssetBundleManifest();
        }
        else if (LoadType() == LoadPathType.Temp)
        {
            m_InfoList = GetBundleInfo().itemList;
            yield return GetAssetBundleManifest();
        }

        log = "Update all bundle complete!";

        m_Updating = false;

        yield break;
    }

    /// <summary>
    /// Always returns null in Editor mode. At depth 0 it loads the asset named from the path; at
    /// higher depths it only makes sure the bundle is open, and it returns null.
    /// </summary>
    public Object LoadObject(string path, System.Type type, int depth = 0)
    {
        if (LoadType() == LoadPathType.Editor)
        {
            return null;
        }

        LoadedAssetBundle lab;
        string assetBundleName = LoadAssetBundleInternal(path, depth, out lab);

        if (lab != null && lab.assetBundle != null)
        {
            if (depth == 0)
            {
                string asset = Utils.GetNameByPath(path, false);

                UnityEngine.Object obj = lab.assetBundle.LoadAsset(asset, type);

                return obj;
            }
        }
        else
        {
            Debug.Log("Bundle Don't Exist! " + path);
        }

        return null;
    }

    /// <summary>
    /// The first scene replaces the current one and the others are added on top of it.
    /// </summary>
    public void LoadScene(string path, string[] scenes = null)
    {
        if (scenes == null)
        {
            scenes = new string[] { };
        }

        StartCoroutine(LoadLevel(path, scenes));
    }

    IEnumerator LoadLevel(string path, string[] scenes)
    {
        // One step per scene, for example 3 when two extra scenes are given.
        m_AllLvelNum = scenes.Length + 1;
        m_CurLevelNum = 0;
        loading = true;

        yield return LoadLevelAsync(path, false);

        for (int i = 0; i < scenes.Length; i++)
        {
            m_CurLevelNum = i + 1;

            yield return LoadLevelAsync(scenes[i], true);
        }

        m_CurLevelNum = m_AllLvelNum;
        loading = false;
    }

    public void AddScene(string path)
    {
        StartCoroutine(AddLevel(path));
    }

    IEnumerator AddLevel(string path)
    {
        yield return LoadLevelAsync(path, true);
    }

    IEnumerator LoadLevelAsync(string path, bool add)
    {
        // In Editor mode, or for paths without "$", the scene is loaded by name from the build
        // settings. Otherwise its bundle is opened first with depth 1, so dependencies are not
        // loaded here.
        if (LoadType() == LoadPathType.Editor || !path.Contains("$"))
        {
            string scene = string.Empty;
            scene = Utils.GetNameByPath(path, false);
            if (!add)
            {
                m_LevelAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene);
            }
            else
            {
                m_LevelAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(scene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            }
            yield return m_LevelAsync;
        }
        else
        {
            LoadedAssetBundle lab;
            string assetBundleName = LoadAssetBundleInternal(path, 1, out lab);

            if (lab != null && lab.assetBundle != null)
            {
                string scene = Utils.GetNameByPath(path, false);

                if (!add)
                {
                    m_LevelAsync = Application.LoadLevelAsync(scene);
                }
                else
                {
                    m_LevelAsync = Application.LoadLevelAdditiveAsync(scene);
                }
                yield return m_LevelAsync;
            }
            else
            {
                Debug.Log("Bundle Don't Exist! " + path);
            }
        }
    }

    /// <summary>
    /// Returns 0 before any scene load has started. Type 0 blends finished steps with the current
    /// operation: with 3 steps, step 1 and progress 0.5 give 1/3 + 0.5/3 = 0.5, and it returns 1
    /// once all steps are done. Type 1 gives finished steps only, type 2 the current operation
    /// only, and any other value returns 0.
    /// </summary>
    public float GetLevelProgress(int type = 0)
    {
        float progress = 0;

        if (m_LevelAsync == null)
        {
            return 0;
        }

        switch (type)
        {
            case 0:
                progress = (1 / m_AllLvelNum) * m_CurLevelNum +
                     (((m_CurLevelNum == m_AllLvelNum ? 0f : m_LevelAsync.progress) * (1 / m_AllLvelNum)));
                break;
            case 1:
                progress = m_CurLevelNum / m_AllLvelNum;
                break;
            case 2:
                progress = m_LevelAsync.progress;
                break;
        }

        return progress;
    }

    /// <summary>
    /// Returns the cached bundle when it is already open; otherwise it loads from the folder that
    /// matches the load mode, and on failure it logs and returns null.
    /// </summary>
    private AssetBundle GetBundle(LoadedAssetBundle lab)
    {
        if (lab.assetBundle == null)
        {
            try
            {
                string path = string.Empty;
                if (LoadType() == LoadPathType.Local)
                {
                    path = LocalPath + "/" + lab.info.name;
                }
                else
                {
                    path = TempPath + "/" + lab.info.name;
                }

                lab.assetBundle = AssetBundle.LoadFromFile(path);
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message + "\n" + ex.StackTrace);
            }

            if (lab.assetBundle == null)
            {
                Debug.Log(lab.info.name + "   Load Failed\n");
            }
        }

        return lab.assetBundle;
    }

    /// <summary>
    /// Applies only in Local mode; each listed file missing from persistentDataPath is passed to
    /// Utils.CopyAsset.
    /// </summary>
    public void CheckLocalAssetFromStreaming(string[] list)
    {
        if (LoadType() == BundleManager.LoadPathType.Local)
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (!File.Exists(Application.persistentDataPath + "/" + list[i]))
                {
                    Utils.CopyAsset(list[i]);
                }
            }
        }
    }

    /// <summary>
    /// Unload(true) also destroys objects loaded from the bundles. The dictionary is then cleared
    /// and set to null.
    /// </summary>
    private void OnApplicationQuit()
    {
        Debug.Log("Unload All Bundles");

        if (m_LoadedAssetBundles != null)
        {
            foreach (var o in m_LoadedAssetBundles)
            {
                if (o.Value.assetBundle != null)
                {
                    o.Value.assetBundle.Unload(true);
                }
            }
        }

        m_LoadedAssetBundles.Clear();
        m_LoadedAssetBundles = null;

        System.GC.Collect();
    }

    private void Update()
    {

    }
}
