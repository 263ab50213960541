// Stand-in for the game engine (UnityEngine), not the engine: WWW over HTTP and file://, WWWForm,
// and asset bundles. A request runs when it is made and counts as done from the next frame on.
// An asset bundle (.unity3d) stands for one prefab in the plainest format: a component type name a
// line, added to an object that always has a Renderer and a Collider.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly string url;
        readonly int frame;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            frame = Time.frameCount;
            foreach (KeyValuePair<string, string> r in Host.redirects)
            {
                if (url.StartsWith(r.Key)) url = r.Value + url.Substring(r.Key.Length);
            }
            try
            {
                if (url.StartsWith("file://"))
                {
                    bytes = File.ReadAllBytes(url.Substring("file://".Length));
                    return;
                }
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                foreach (DictionaryEntry h in headers ?? new Hashtable()) request.Headers.TryAddWithoutValidation(h.Key + "", h.Value + "");
                using (HttpResponseMessage response = http.Send(request))
                {
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        public bool isDone { get { return Time.frameCount > frame; } }
        /// <summary>
        /// Progress jumps straight from 0 to 1, unlike Unity, where it rises through fractions as
        /// the download proceeds.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// The texture is empty and only named after the file, unlike Unity, which decodes the
        /// downloaded image into it.
        /// </summary>
        public Texture2D texture { get { return new Texture2D { name = Path.GetFileName(url) }; } }
        public AudioClip audioClip { get { return GetAudioClip(true, false); } }
        public AssetBundle assetBundle { get { return bundle ?? (bundle = new AssetBundle(Path.GetFileNameWithoutExtension(url), text)); } }

        public AudioClip GetAudioClip(bool threeD, bool stream) { return new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }

    public class AssetBundle : Object
    {
        internal AssetBundle(string prefabName, string componentTypes)
        {
            GameObject prefab = new GameObject(prefabName, false);
            prefab.AddComponent<Renderer>();
            prefab.AddComponent<Collider>();
            foreach (string typeName in componentTypes.Split('\n').Select(l => l.Trim()).Where(l => l != ""))
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                    .SelectMany(ExportedTypes)
                    .FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
                if (type == null) Debug.LogError("asset bundle " + prefabName + ": no component " + typeName);
                else prefab.AddComponent(type);
            }
            mainAsset = prefab;
        }

        public Object mainAsset { get; }

        static IEnumerable<Type> ExportedTypes(System.Reflection.Assembly assembly)
        {
            try { return assembly.GetExportedTypes(); }
            catch (Exception) { return new Type[0]; }
        }

        /// <summary>
        /// Unload does nothing in this stub, whereas Unity frees the bundle and, when the argument
        /// is true, its loaded objects.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    // The app's side of the Java bridge: UnityPlayer.currentActivity, whose calls reach the host.
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// The field name is ignored and a new object is returned, unlike Unity, which reads the
        /// named Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject { return (T)new AndroidJavaObject(); }
        public void Call(string methodName, params object[] args) { Host.android(methodName, args); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
