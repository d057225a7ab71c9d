/*
 * Downloads asset bundles on demand and exposes the prefabs and scene paths they hold. A singleton
 * kept across scene loads first fetches the bundle manifest, falling back to hashes saved in
 * PlayerPrefs when that download fails. Each name queued by Require is then downloaded in its own
 * coroutine, with a stall timeout and retries. Results land in the shared prefabs and scenes
 * collections. Per-name progress, success flags and the callbacks registered by GetPrefabAsync
 * report back to callers. Require must come before Fetch or FetchOnDemand, and GetPrefab returns
 * only what a finished download stored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System;
using System.Text.RegularExpressions;

public class RemoteResources : MonoBehaviour
{
    private const int MAX_WEB_REQUEST_CONNECTION = 10;
    /// <summary>
    /// Number of attempts per bundle in DownloadAssetBundle; after the fifth failed attempt the
    /// name is reported as an error.
    /// </summary>
    private const int MAX_RETRY = 5;

    public delegate void OnDoneHandler(GameObject prefab);

    public delegate void OnErrorHandler();

    public delegate void OnProgressHandler(float progress);

    /// <summary>
    /// Pairs a caller's error callback with a fired flag. A per-name failure and the later blanket
    /// failure after the manifest is lost then don't invoke the same handler twice.
    /// </summary>
    public class OnErrorHandlerObject
    {
        public OnErrorHandler handler;
        public bool isFired;
    }

    /// <summary>
    /// Seconds to wait before the next attempt, indexed by the retry count after a failure. With
    /// MAX_RETRY at 5, only entries 1 to 4 (2, 4, 5, 5 seconds) are reached, because the fifth
    /// failure ends the loop without waiting.
    /// </summary>
    private float[] RETRY_TIMER = new float[] { 1f, 2f, 4f, 5f, 5f, 5f, 5f, 5f, 5f, 5f, 5f };

    public Text debugText;

    /// <summary>
    /// Name of the manifest bundle that DoInit requests first; its AssetBundleManifest asset lists
    /// every bundle name with its hash.
    /// </summary>
    private const string MANIFEST_FILE_NAME = "Android";

    private const string ASSET_BUNDLE_NAME = "zombieaa_v01";

    /// <summary>
    /// Static cache, computed once on first access and then shared by every instance.
    /// </summary>
    private static string ENDPOINT_URL_;

    /// <summary>
    /// The {version} placeholder is replaced by the application version stripped to digits and
    /// dots.
    /// </summary>
    private const string BASE_URL = "http://cdn.assets.example/zh4/android/{version}/";

    public string filePath;

    public string ENDPOINT_URL
    {
        get
        {
            // A non-empty filePath makes bundles load from that folder under Application.dataPath
            // instead of the remote base URL.
            if (string.IsNullOrEmpty(ENDPOINT_URL_))
            {
                ENDPOINT_URL_ = ((filePath != string.Empty)
                    ? ("file://" + Application.dataPath + "/" + filePath + "/")
                    : BASE_URL.Replace("{version}", TrimVersionNumber(Application.version)));
            }

            return ENDPOINT_URL_;
        }
    }

    /// <summary>
    /// When true, DoFetch passes it to every download so that any cached copy is bypassed.
    /// </summary>
    public bool ForceDownload { get; set; }

    /// <summary>
    /// MD5 of the current tick count, parsed as a Hash128. A hash that matches no cached version
    /// makes Unity's bundle cache fetch from the network again.
    /// </summary>
    private Hash128 AlwaysDownloadHash
    {
        get { return Hash128.Parse(MD5Hash(DateTime.UtcNow.Ticks.ToString())); }
    }
    
    private static RemoteResources instance_;

    /// <summary>
    /// Prefers a component already in the scene and creates a new GameObject only when none exists.
    /// </summary>
    public static RemoteResources Instance
    {
        get
        {
            if (instance_ == null)
                instance_ = FindObjectOfType<RemoteResources>();

            if (instance_ == null)
            {
                var go = new GameObject();
                go.name = "RemoteResources";
                instance_ = go.AddComponent<RemoteResources>();
            }

            return instance_;
        }
    }

    private Hash128 localhash;
    private Hash128 remotehash;

    /// <summary>
    /// DoInit moves this from NEED_INIT to REMOTE, LOCAL or UNAVAILABLE, and DoFetch polls it while
    /// waiting.
    /// </summary>
    private MANIFEST_STATE manifestState = MANIFEST_STATE.NEED_INIT;

    /// <summary>
    /// Maps each bundle name to its content hash, filled from the remote manifest or from
    /// PlayerPrefs. Names passed to Require must appear here unless ForceDownload is set, since
    /// DownloadAssetBundle indexes this map directly.
    /// </summary>
    public Dictionary<string, Hash128> assetHashs = new Dictionary<string, Hash128>();
    public Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    public List<string> scenes = new List<string>();
    /// <summary>
    /// Names waiting to be downloaded; each DoFetch run drains it completely.
    /// </summary>
    public Queue<string> queue = new Queue<string>();
    /// <summary>
    /// Bundles kept loaded so that prefabs taken from them stay usable until DisposeLoadedAssets
    /// unloads them together with their objects.
    /// </summary>
    public Queue<AssetBundle> loadedAssetBundles = new Queue<AssetBundle>();

    private uint crc = 1278597402;
    private string currentFetchName = string.Empty;

    private bool isFetching = false;
    private bool isFetchError = false;
    /// <summary>
    /// Set only by DoInit once a manifest has filled assetHashs, and never reset, so later fetches
    /// skip initialisation.
    /// </summary>
    private bool isInitialised = false;

    private int onDemandFetchCounter = 0;

    /// <summary>
    /// Per-name status for displays. Fetch clears the progress and success maps before it starts,
    /// while FetchOnDemand leaves them as they are.
    /// </summary>
    public Dictionary<string, string> progressDebugTexts = new Dictionary<string, string>();
    public Dictionary<string, float> fetchProgresses = new Dictionary<string, float>();
    public Dictionary<string, bool> fetchSuccesses = new Dictionary<string, bool>();

    /// <summary>
    /// Keyed by bundle name; a later GetPrefabAsync call for the same name replaces the earlier
    /// callbacks.
    /// </summary>
    public Dictionary<string, OnProgressHandler> onProgressHandlers = new Dictionary<string, OnProgressHandler>();
    public Dictionary<string, OnDoneHandler> onDoneHandlers = new Dictionary<string, OnDoneHandler>();
    public Dictionary<string, OnErrorHandlerObject> onErrorHandlers = new Dictionary<string, OnErrorHandlerObject>();

    /// <summary>
    /// Removes every character except digits and dots, so "1.4.2 (beta)" becomes "1.4.2".
    /// </summary>
    string TrimVersionNumber(string input)
    {
        try
        {
            string pattern = @"[^0-9.]";
            string output = Regex.Replace(input, pattern, string.Empty);
            return output.Trim();
        }
        catch (Exception)
        {
            Debug.LogError("Exception when calling RemoteResources::TrimVersionNumber, returning Application.version");
            return Application.version;
        }
    }

    /// <summary>
    /// Copies each message into debugText when it is assigned. Passing printDebug as false keeps
    /// the per-frame progress lines out of the console.
    /// </summary>
    private void Log(object message, bool printDebug = true)
    {
        if (debugText != null)
            debugText.text += message.ToString() + "\n";
        if (printDebug)
            Debug.Log(message);
    }

    private void LogError(object message, bool printDebug = true)
    {
        if (debugText != null)
            debugText.text += message.ToString() + "\n";
        if (printDebug)
            Debug.LogError(message);
    }

    private void Main()
    {
    }

    public static void SetForceDownload(bool value)
    {
        Instance.ForceDownload = value;
    }

    public bool IsPrefabLoaded(string name)
    {
        return Caching.IsVersionCached(BuildUrl(name), assetHashs[name]);
    }

    /// <summary>
    /// Produces the 32 lowercase hex characters of the MD5 of the UTF-8 bytes, which is the form
    /// Hash128.Parse accepts.
    /// </summary>
    public static string MD5Hash(string input)
    {
        StringBuilder hash = new StringBuilder();
        MD5CryptoServiceProvider md5provider = new MD5CryptoServiceProvider();
        byte[] bytes = md5provider.ComputeHash(new UTF8Encoding().GetBytes(input));

        for (int i = 0; i < bytes.Length; i++)
        {
            hash.Append(bytes[i].ToString("x2"));
        }

        return hash.ToString();
    }

    /// <summary>
    /// Duplicates destroy themselves, and the surviving instance persists across scene loads.
    /// </summary>
    private void Awake()
    {
        // Singleton
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        var localhashstring = MD5Hash("Prime13");
        var remotehashstring = MD5Hash("Prime13");

        localhash = Hash128.Parse(localhashstring);
        remotehash = Hash128.Parse(remotehashstring);

        Debug.Log("Version Number: " + TrimVersionNumber(Application.version));
    }

    /// <summary>
    /// An already loaded prefab is passed to onDone at once, inside this call. Otherwise the
    /// callbacks are stored by name, the name is queued and a fetch starts without resetting
    /// earlier progress.
    /// </summary>
    public static void GetPrefabAsync(string name, OnProgressHandler onProgress, OnDoneHandler onDone,
                                      OnErrorHandler onError)
    {
        if (!Instance.prefabs.ContainsKey(name))
        {
            Instance.onProgressHandlers[name] = onProgress;
            Instance.onDoneHandlers[name] = onDone;
            Instance.onErrorHandlers[name] = new OnErrorHandlerObject() { handler = onError, isFired = false };

            Require(name);
            FetchOnDemand();
        }
        else if (onDone != null)
        {
            onDone(Instance.prefabs[name]);
        }
    }

    /// <summary>
    /// Logs an error and returns null until a download has stored the prefab; scene bundles never
    /// add entries here.
    /// </summary>
    public static GameObject GetPrefab(string name)
    {
        if (!Instance.prefabs.ContainsKey(name))
        {
            Debug.LogError("RemoteResources: " + name +
                           " must be properly loaded first. Use RemoteResource.Require() before the loading scene.");
            return null;
        }

        return Instance.prefabs[name];
    }

    /// <summary>
    /// Counts the names whose success flag is set against all tracked names, for example
    /// "Downloading 2/3...".
    /// </summary>
    public static string GetCurrentFetchStatusString()
    {
        int completeCounter = 0;
        foreach (var s in Instance.fetchSuccesses)
        {
            if (s.Value)
                completeCounter++;
        }

        return string.Format("Downloading {0}/{1}...", completeCounter, Instance.fetchSuccesses.Count);
    }

    /// <summary>
    /// Two decimals from the "F" format, so a progress of 0.75 shows as "75.00%".
    /// </summary>
    public static string GetFetchProgressPercentageString()
    {
        var progress = GetFetchProgress();
        float percentage = progress * 100;
        string displayString = percentage.ToString("F");
        return displayString + "%";
    }

    /// <summary>
    /// Averages the per-name progress, so values of 1 and 0.5 give 0.75. With no entries the
    /// division 0/0 gives NaN, which is returned as 0.
    /// </summary>
    public static float GetFetchProgress()
    {
        int count = Instance.fetchProgresses.Count;

        float total = 0;

        foreach (var a in Instance.fetchProgresses)
        {
            total += a.Value;
        }

        total = Mathf.Clamp(total, 0, count);

        float val = total/count;

        if (float.IsNaN(val))
            return 0;

        return val;
    }

    public static bool IsFetching()
    {
        return Instance.isFetching;
    }

    public static bool IsFetchError()
    {
        return Instance.isFetchError;
    }

    public static void Require(string name)
    {
        Instance.queue.Enqueue(name);
    }

    public static void FetchOnDemand()
    {
        Instance.StartCoroutine(Instance.DoFetch());
    }

    /// <summary>
    /// Empties the queue, stops every running coroutine and unloads all bundles; callbacks and
    /// progress maps are kept.
    /// </summary>
    public static void Cleanup()
    {
        Instance.queue.Clear();
        Instance.StopAllCoroutines();
        DisposeLoadedAssets();
    }

    public static bool HasResourcesToFetch()
    {
        return Instance.queue.Count > 0;
    }

    /// <summary>
    /// Unload(true) also destroys the objects loaded from each bundle, so prefab references held by
    /// callers stop being valid; the collections are cleared to match.
    /// </summary>
    public static void DisposeLoadedAssets()
    {
        while (Instance.loadedAssetBundles.Count > 0)
        {
            AssetBundle bundle = Instance.loadedAssetBundles.Dequeue();
            bundle.Unload(true);
        }

        // Clear collections, so other clients can no longer use it.
        Instance.prefabs.Clear();
        Instance.scenes.Clear();

        Debug.Log("RemoteResources :: All AssetBundle resources unloaded.");
    }

    /// <summary>
    /// Full refetch. It does nothing while a fetch runs or when the queue is empty. Otherwise it
    /// drops all loaded bundles and resets progress before downloading the queue.
    /// </summary>
    public static void Fetch()
    {
        if (Instance.isFetching) return;
        if (Instance.queue.Count <= 0) return;

        Instance.StopAllCoroutines();
        DisposeLoadedAssets();

        Instance.isFetching = true;
        Instance.isFetchError = false;
        Instance.fetchProgresses.Clear();
        Instance.fetchSuccesses.Clear();

        Instance.StartCoroutine(Instance.DoFetch());
    }

    public static string PrintProgressDebugText()
    {
        var returnstring = string.Empty;

        foreach (var entry in Instance.progressDebugTexts)
        {
            returnstring += entry.Key + " : " + entry.Value + "\n";
        }

        return returnstring;
    }

    public void TestCFC(string name)
    {
        StartCoroutine(TestCFC_CR(name));
    }
    
    /// <summary>
    /// Downloads one bundle under a throwaway hash, keeps nothing from it and logs when it
    /// completes.
    /// </summary>
    IEnumerator TestCFC_CR(string name)
    {
        var assetHash = AlwaysDownloadHash;

        using (UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle(BuildUrl(name), assetHash, 0))
        {
            // Wait for download to complete
            yield return www.SendWebRequest();
        }

        Debug.Log(name + " - completed");
    }

    /// <summary>
    /// Stores names and hashes as two parallel string arrays so that LoadLocalManifest can rebuild
    /// assetHashs when the manifest download fails.
    /// </summary>
    private void SaveLocalManifest()
    {
        var names = new List<string>();
        var hash = new List<string>();

        foreach (var entry in assetHashs)
        {
            names.Add(entry.Key);
            hash.Add(entry.Value.ToString());
        }



        PlayerPrefsX.SetStringArray("remoteresources_assetbundlenames", names.ToArray());
        PlayerPrefsX.SetStringArray("remoteresources_assetbundlehash", hash.ToArray());

        Log("Asset bundle manifest saved locally", true);
    }

    /// <summary>
    /// Fails when either key is missing or the two arrays differ in length. With zero names it
    /// still returns true and leaves assetHashs unchanged.
    /// </summary>
    private bool LoadLocalManifest()
    {
        if (!PlayerPrefs.HasKey("remoteresources_assetbundlenames") ||
            !PlayerPrefs.HasKey("remoteresources_assetbundlehash"))
            return false;

        var names = PlayerPrefsX.GetStringArray("remoteresources_assetbundlenames");
        var hash = PlayerPrefsX.GetStringArray("remoteresources_assetbundlehash");

        var listOfNames = new List<string>(names);
        var listOfHash = new List<string>(hash);

        if (listOfNames.Count > 0 && listOfNames.Count != listOfHash.Count)
            return false;

        for (int i = 0; i < listOfNames.Count; i++)
        {
            assetHashs[listOfNames[i]] = Hash128.Parse(listOfHash[i]);
        }

        Log("Asset bundle manifest loaded from local", true);

        return true;
    }

    /// <summary>
    /// Waits frame by frame for the manifest. If the manifest becomes unavailable, it ends the
    /// fetch and fires every error callback not yet fired.
    /// </summary>
    private IEnumerator DoFetch()
    {
        Instance.InitIfNeeded();

        while (!isInitialised)
        {
            if (manifestState == MANIFEST_STATE.UNAVAILABLE)
            {
                isFetchError = true;
                isFetching = false;
                UpdateAllOnErrorHandlerIfNeeded();
                yield break;
            }

            yield return null;
        }

        // Every queued name starts downloading at once, and the loop below only waits for each
        // coroutine in turn.
        var listRoutines = new List<Coroutine>();

        var queue = Instance.queue;
        while (queue.Count > 0)
        {
            var name = queue.Dequeue();
            Debug.Log("Start download request for: " + name);
            listRoutines.Add(StartCoroutine(DownloadAssetBundle(name, Instance.ForceDownload)));
        }

        foreach (var cr in listRoutines)
        {
            yield return cr;
        }

        // After a failed download each name keeps the progress and success it reached.
        var listKeys = isFetchError ? new List<string>() : new List<string>(fetchProgresses.Keys);
        foreach (var ak in listKeys)
        {
            fetchProgresses[ak] = 1;
        }

        foreach (var ak in listKeys)
        {
            fetchSuccesses[ak] = true;
        }

        isFetching = false;
    }

    /// <summary>
    /// Tries the remote manifest first and falls back to the copy saved by SaveLocalManifest only
    /// when that fails.
    /// </summary>
    private IEnumerator DoInit()
    {
        manifestState = MANIFEST_STATE.NEED_INIT;

        yield return StartCoroutine(DownloadAssetBundleManifest(MANIFEST_FILE_NAME));

        if (manifestState == MANIFEST_STATE.REMOTE)
        {
            // remote manifest is initialised
            Log("Manifest initialised - REMOTE", true);
            isInitialised = true;
        }
        else if (manifestState == MANIFEST_STATE.REMOTE_UNAVAILABLE)
        {
            // cannot download remote, fallback to local

            Log("Unable to download manifest... try falling back to local", true);

            var isLocalManifestAvail = LoadLocalManifest();
            if (isLocalManifestAvail)
            {
                Log("Manifest initialised - LOCAL", true);
                manifestState = MANIFEST_STATE.LOCAL;
                isInitialised = true;
            }
            else
            {
                // both remote and local are unavailable, cannot do anything
                manifestState = MANIFEST_STATE.UNAVAILABLE;
            }
        }
    }

    /// <summary>
    /// Each call made before initialisation finishes starts another DoInit.
    /// </summary>
    public void InitIfNeeded()
    {
        if (isInitialised) return;
        StartCoroutine(DoInit());
    }

    /// <summary>
    /// Appends the current tick count as a query string, which makes every request URL distinct.
    /// </summary>
    private string BuildUrl(string name)
    {
        var version = DateTime.UtcNow.Ticks.ToString();
        return ENDPOINT_URL + name + "?" + version;
    }

    /// <summary>
    /// Requests the manifest without a hash, so it doesn't come from the bundle cache. On success
    /// it overwrites the known hashes, saves them locally and unloads the bundle file.
    /// </summary>
    private IEnumerator DownloadAssetBundleManifest(string name)
    {
        var url = BuildUrl(name);

        Log("Downloading asset bundle manifest", true);
        Log("Url is: " + url, true);

        var www = UnityWebRequestAssetBundle.GetAssetBundle(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Log(www.error, true);
            manifestState = MANIFEST_STATE.REMOTE_UNAVAILABLE;
        }
        else
        {
            var bundle = DownloadHandlerAssetBundle.GetContent(www);
            if (bundle != null)
            {
                var manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                var all = manifest.GetAllAssetBundles();
                foreach (var a in all)
                {
                    Log("AssetBundle Discovered: " + a + " Hash: " + manifest.GetAssetBundleHash(a), true);
                    assetHashs[a] = manifest.GetAssetBundleHash(a);
                }

                SaveLocalManifest();
                bundle.Unload(false);

                manifestState = MANIFEST_STATE.REMOTE;
            }
            else
            {
                LogError("AssetBundleManifest downloaded is corrupted!", true);
                manifestState = MANIFEST_STATE.REMOTE_UNAVAILABLE;
            }
        }

        www.Dispose();
    }

    private void UpdateOnProgressHandler(string name, float progress)
    {
        if (onProgressHandlers.ContainsKey(name) && onProgressHandlers[name] != null)
        {
            onProgressHandlers[name](progress);
        }
    }

    private void UpdateOnDoneHandler(string name, GameObject prefab)
    {
        if (onDoneHandlers.ContainsKey(name) && onDoneHandlers[name] != null)
        {
            onDoneHandlers[name](prefab);
        }
    }

    /// <summary>
    /// Marks the handler as fired even when its delegate is null, so
    /// UpdateAllOnErrorHandlerIfNeeded skips it later.
    /// </summary>
    private void UpdateOnErrorHandler(string name)
    {
        if (onErrorHandlers.ContainsKey(name) && onErrorHandlers[name] != null)
        {
            OnErrorHandler handler = onErrorHandlers[name].handler;
            onErrorHandlers[name].isFired = true;

            if (handler != null)
            {
                handler();
            }
        }
    }

    /// <summary>
    /// Used when the whole fetch fails before any download starts; handlers already fired for a
    /// single name are skipped.
    /// </summary>
    private void UpdateAllOnErrorHandlerIfNeeded()
    {
        foreach (var v in onErrorHandlers)
        {
            var handlerObject = v.Value;
            if (handlerObject != null && !handlerObject.isFired)
            {
                handlerObject.isFired = true;
                if (handlerObject.handler != null)
                {
                    handlerObject.handler();
                }
            }
        }
    }

    /// <summary>
    /// Makes up to MAX_RETRY attempts, and each attempt polls once per frame. The timeout marker
    /// moves whenever downloadedBytes changes, so only a stall counts. If bytes last changed at
    /// 20.0 s, the request is aborted at the first check after 30.0 s and that attempt fails.
    /// </summary>
    private IEnumerator DownloadAssetBundle(string name, bool forceDownload = false)
    {
        int retryCount = 0;

        // Setting a random hash will always force download the asset bundle via network.
        var assetHash = forceDownload ? AlwaysDownloadHash : assetHashs[name];

        var timeoutmarker = Time.realtimeSinceStartup;

        fetchProgresses[name] = 0;
        fetchSuccesses[name] = false;
        ulong previousDownloadedByte = 0;

        bool successful = false;

        while (successful == false && retryCount < MAX_RETRY)
        {
            timeoutmarker = Time.realtimeSinceStartup;
            previousDownloadedByte = 0;
            using (UnityWebRequest www = UnityWebRequestAssetBundle.GetAssetBundle(BuildUrl(name), assetHash, 0))
            {
                www.SendWebRequest();

                var isAborted = false;

                // Wait for download to complete
                while (!www.isDone && !isAborted)
                {
                    currentFetchName = name;
                    if (previousDownloadedByte != www.downloadedBytes)
                    {
                        timeoutmarker = Time.realtimeSinceStartup;
                    }

                    previousDownloadedByte = www.downloadedBytes;

                    Log("Download progress: " + www.downloadProgress * 100 + "%", false);

                    // A progress of exactly 1 is left to the success branch, which also sets the
                    // "Done!" text.
                    if (www.downloadProgress < 1)
                    {
                        fetchProgresses[name] = www.downloadProgress;
                        progressDebugTexts[name] = (www.downloadProgress * 100).ToString("F2") + "%";
                        UpdateOnProgressHandler(name, www.downloadProgress);
                    }

                    yield return null;
                     
                    if (Time.realtimeSinceStartup - timeoutmarker > 10)
                    {
                        www.Abort();
                        Log("Download aborted: timeout", true);
                        isAborted = true;
                    }

                }


                if (www.isNetworkError || www.isHttpError || isAborted)
                {
                    Log("www error or aborted! " + www.error, true);
                }
                else
                {
                    // Set before the bundle is checked; the null branch below clears the success
                    // flag again.
                    fetchProgresses[name] = 1;
                    fetchSuccesses[name] = true;
                    progressDebugTexts[name] = "Done!";

                    var bundle = DownloadHandlerAssetBundle.GetContent(www);
                    if (bundle != null)
                    {
                        loadedAssetBundles.Enqueue(bundle);

                        var scenelist = bundle.GetAllScenePaths();
                        // A scene bundle only adds its scene paths and doesn't call onDone. A
                        // prefab bundle must hold a GameObject asset with the same name as the
                        // bundle.
                        if (scenelist.Length >= 1)
                        {
                            scenes.AddRange(scenelist);
                        }
                        else
                        {
                            GameObject prefab = (GameObject) bundle.LoadAsset(name);
                            prefabs[name] = prefab;
                            UpdateOnDoneHandler(name, prefab);
                        }

                        successful = true;
                    }
                    else
                    {
                        fetchSuccesses[name] = false;
                        LogError("Invalid bundle! Could be corrupted: " + name, true);
                    }
                }
            }

            if (!successful)
            {
                retryCount++;

                // Max error has been reached
                if (retryCount >= MAX_RETRY)
                {
                    isFetchError = true;
                    UpdateOnErrorHandler(name);
                    yield break;
                }
                else
                {
                    Log("Retrying " + name + " in " + RETRY_TIMER[retryCount] + "s...", true);
                    yield return new WaitForSecondsRealtime(RETRY_TIMER[retryCount]);
                }
            }
        }
    }

    /// <summary>
    /// REMOTE_UNAVAILABLE is a step inside DoInit before the local fallback settles on LOCAL or
    /// UNAVAILABLE.
    /// </summary>
    public enum MANIFEST_STATE
    {
        NEED_INIT,
        LOCAL,
        REMOTE,
        REMOTE_UNAVAILABLE,
        UNAVAILABLE
    }
}
