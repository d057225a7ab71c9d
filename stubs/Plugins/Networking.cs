// Stand-in for Unity's UnityWebRequest asset-bundle downloads, AssetBundle, its manifest, Caching and Hash128: file:// URLs read the file, http(s) goes through HttpClient.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine
{
    public struct Hash128
    {
        ulong u0, u1;

        /// <summary>Reads up to 32 hex digits; missing ones count as 0.</summary>
        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").PadRight(32, '0');
            return new Hash128 { u0 = ulong.Parse(s.Substring(0, 16), NumberStyles.HexNumber), u1 = ulong.Parse(s.Substring(16, 16), NumberStyles.HexNumber) };
        }

        public override string ToString() => u0.ToString("x16") + u1.ToString("x16");
    }

    /// <summary>
    /// The downloaded-bundle cache, kept for the run: a bundle fetched with a hash is stored under its
    /// file name (the URL's last part, query dropped) and that hash, and a later request with the same
    /// name and hash is served from here without the network.
    /// </summary>
    public static class Caching
    {
        static readonly Dictionary<string, (Hash128 hash, byte[] data)> cache = new Dictionary<string, (Hash128, byte[])>();

        public static bool IsVersionCached(string url, Hash128 hash) => Cached(url, hash) != null;

        internal static byte[] Cached(string url, Hash128 hash)
        {
            lock (cache) return cache.TryGetValue(Key(url), out var c) && c.hash.Equals(hash) ? c.data : null;
        }

        internal static void Store(string url, Hash128 hash, byte[] data) { lock (cache) cache[Key(url)] = (hash, data); }

        static string Key(string url) => Path.GetFileName(url.Split('?')[0]);
    }

    /// <summary>
    /// A bundle in plain text, one entry a line ("kind value [extra]"):
    ///   bundle NAME HASH       - a manifest bundle's entry: a bundle and its 32-hex-digit hash (LoadAsset("AssetBundleManifest"))
    ///   prefab NAME [RESOURCE] - a prefab: the resource registered at RESOURCE if there is one, else a blank placeholder prefab named NAME
    ///   scene PATH             - a scene bundle's scene path
    /// Blank lines are skipped; any other line makes the bundle unreadable (GetContent gives null).
    /// </summary>
    public class AssetBundle : Object
    {
        readonly List<string[]> entries = new List<string[]>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        readonly List<Object> made = new List<Object>();
        bool unloaded;

        internal static AssetBundle Read(string text)
        {
            var bundle = new AssetBundle();
            foreach (string line in text.Split('\n'))
            {
                string[] e = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (e.Length == 0) continue;
                if (!(e[0] == "bundle" && e.Length == 3 || e[0] == "prefab" && e.Length <= 3 || e[0] == "scene") || e.Length < 2) return null;
                bundle.entries.Add(e);
            }
            return bundle;
        }

        public string[] GetAllScenePaths() => Values("scene").ToArray();

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name) as T;

        /// <summary>The named asset (case ignored), the same object on every call; null when the bundle has none or was unloaded.</summary>
        public Object LoadAsset(string name)
        {
            if (unloaded) return null;
            if (loaded.TryGetValue(name, out Object asset)) return asset;
            if (name == "AssetBundleManifest" && Values("bundle").Count > 0)
            {
                var manifest = new AssetBundleManifest();
                foreach (string[] e in entries)
                    if (e[0] == "bundle") manifest.hashes[e[1]] = Hash128.Parse(e[2]);
                asset = manifest;
            }
            foreach (string[] e in entries)
            {
                if (e[0] != "prefab" || !string.Equals(e[1], name, StringComparison.OrdinalIgnoreCase)) continue;
                asset = e.Length == 3 ? Resources.Load<GameObject>(e[2]) : null;
                if (asset == null) made.Add(asset = EngineHost.CreatePrefab(e[1]));
            }
            if (asset != null) loaded[name] = asset;
            return asset;
        }

        /// <summary>Frees the bundle; with unloadAllLoadedObjects the placeholder prefabs it made are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            if (unloadAllLoadedObjects)
                foreach (Object o in made) DestroyImmediate(o);
            loaded.Clear();
        }

        List<string> Values(string kind) => entries.FindAll(e => e[0] == kind).ConvertAll(e => e[1]);
    }

    public class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, Hash128> hashes = new Dictionary<string, Hash128>();

        public string[] GetAllAssetBundles() => new List<string>(hashes.Keys).ToArray();
        public Hash128 GetAssetBundleHash(string assetBundleName) => hashes.TryGetValue(assetBundleName, out Hash128 h) ? h : default;
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        internal byte[] data;
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal Hash128? hash;
        AssetBundle bundle;

        /// <summary>The downloaded bundle, read once; null when the download failed or the bundle is unreadable.</summary>
        public AssetBundle assetBundle => bundle ?? (data == null ? null : bundle = AssetBundle.Read(Encoding.UTF8.GetString(data)));

        public static AssetBundle GetContent(UnityWebRequest www) => ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri, new DownloadHandlerAssetBundle());

        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
            => GetAssetBundle(uri, Hash128.Parse(version.ToString("x32")), crc);

        /// <summary>The crc is not checked: the plain bundles carry none.</summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
            => new UnityWebRequest(uri, new DownloadHandlerAssetBundle { hash = hash });
    }

    /// <summary>
    /// A GET request. file:// is read at once when sent; http(s) runs on HttpClient in the background
    /// and the request is done when it answers or fails. A failure to connect or read is a network
    /// error, an HTTP status of 400 or more an HTTP error.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient http = new HttpClient();

        readonly string url;
        readonly UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();

        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public ulong downloadedBytes { get; private set; }
        public float downloadProgress { get; private set; }

        internal UnityWebRequest(string url, DownloadHandler handler)
        {
            this.url = url;
            downloadHandler = handler;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Hash128? hash = (downloadHandler as DownloadHandlerAssetBundle)?.hash;
            byte[] cached = hash == null ? null : Caching.Cached(url, hash.Value);
            if (cached != null)
                Finish(cached, null, false);
            else if (url.StartsWith("file://"))
                ReadFile(new Uri(url.Split('?')[0]).LocalPath);
            else
                http.GetAsync(url, cancel.Token).ContinueWith(async t =>
                {
                    try
                    {
                        HttpResponseMessage r = t.Result;
                        if ((int)r.StatusCode >= 400) Finish(null, "HTTP/1.1 " + (int)r.StatusCode + " " + r.ReasonPhrase, true);
                        else Finish(await r.Content.ReadAsByteArrayAsync(), null, false);
                    }
                    catch (Exception e) { Finish(null, (e.InnerException ?? e).Message, false); }
                });
            return operation;
        }

        void ReadFile(string path)
        {
            byte[] bytes;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { Finish(null, "Cannot read " + path + ": " + e.Message, false); return; }
            Finish(bytes, null, false);
        }

        void Finish(byte[] data, string failure, bool httpError)
        {
            lock (operation)
            {
                if (isDone) return;
                if (failure == null)
                {
                    downloadHandler.data = data;
                    downloadedBytes = (ulong)data.Length;
                    downloadProgress = 1f;
                    Hash128? hash = (downloadHandler as DownloadHandlerAssetBundle)?.hash;
                    if (hash != null) Caching.Store(url, hash.Value, data);
                }
                error = failure;
                isNetworkError = failure != null && !httpError;
                isHttpError = httpError;
                isDone = true;
                operation.isDone = true;
            }
        }

        public void Abort()
        {
            cancel.Cancel();
            Finish(null, "Request aborted", false);
        }

        public void Dispose() => cancel.Cancel();
    }
}
