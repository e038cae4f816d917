/*
 * Loads images by URL. If an image is already in a file store under the persistent data folder, it
 * is read from there. Otherwise it is downloaded. Load asks Contains first: a hit is read back as
 * ImageData and passed to the callback at once, while a miss starts the Download coroutine. On
 * success, Download wraps the response in ImageData, hands it to the caller and then stores it
 * under the same key. Images are kept as base64 text, and every path derives its key through
 * GetKey.
 */
using System;
using System.Collections;
using System.IO;
using TorroVel;
using Alexandria;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Persists downloaded images as base64 under the persistent data path, keyed by URL.
/// </summary>
public class ImageCache : SingletonBehaviour
{
    private IPersistence _persistence;
    private static readonly byte[] SharedKey = Encryption.StringToByteArray("REPLACE_WITH_SHARED_KEY_HEX");

    /// <summary>
    /// The store is built here, so Load and Contains must not run before OnAwake.
    /// </summary>
    protected override void OnAwake()
    {
        DontDestroyOnLoad(gameObject);
        _persistence = new FilePersistence(string.Format("{0}/imageCache/", Application.persistentDataPath), SharedKey);
    }

    /// <summary>
    /// Pending downloads are stopped here, and their callbacks never fire.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }
    
    public void Load(string url, Action<ImageData> onComplete)
    {
        // URLs that differ only in their extension share one cache entry.
        var key = GetKey(url);

        // Contains derives the same key again from the URL.
        if (Contains(url))
        {
            var data = LoadLocal(key);
            onComplete(data);
        }
        else
        {
            // On a hit the callback runs before Load returns. On a miss it runs later, once the
            // download ends.
            StartCoroutine(Download(url, onComplete));
        }
    }

    public bool Contains(string url)
    {
        var key = GetKey(url);
        return _persistence.Contains(key);
    }

    private ImageData LoadLocal(string key)
    {
        return _persistence.Get<ImageData>(key);
    }

    /// <summary>
    /// A failed download gives an empty ImageData, whose Success is false. It is not stored, so the
    /// next Load for that URL tries again.
    /// </summary>
    private IEnumerator Download(string url, Action<ImageData> onComplete)
    {
        using (var www = new WWW(url))
        {
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                Save(www, onComplete);
            }
            else
            {
                onComplete(ImageData.Error());
            }
        }
    }

    /// <summary>
    /// The caller receives the data before it is written, so onComplete has already run if Put
    /// fails.
    /// </summary>
    private void Save(WWW www, Action<ImageData> onComplete)
    {
        var key = GetKey(www.url);
        var data = new ImageData(www);
        onComplete(data);
        _persistence.Put(key, data);
    }

    /// <summary>
    /// Example: "a/b/cat.png" loses its extension to become "a/b/cat" and is split at '/' into
    /// "a_b_cat". Which characters split the URL depends on the platform.
    /// </summary>
    private string GetKey(string url)
    {
        // The whole URL without its extension, made a file name, so files of the same name on
        // other paths get entries of their own.
        return string.Join("_", Path.ChangeExtension(url, null).Split(Path.GetInvalidFileNameChars()));
    }

    /// <summary>
    /// Holds one image. Only the base64 blob is serialized; the texture and sprite are built from
    /// it on first use and then cached.
    /// </summary>
    [Serializable, JsonObject(MemberSerialization.OptIn)]
    public class ImageData
    {
        [JsonProperty("ImageBlob")]
        private readonly string _imageBlob;

        private Texture2D _texture;
        private Sprite _sprite;

        [JsonConstructor]
        public ImageData(string imageBlob)
        {
            _imageBlob = imageBlob;
        }

        /// <summary>
        /// A fresh download keeps its texture, so GetTexture skips decoding for it.
        /// </summary>
        public ImageData(WWW www)
        {
            _texture = www.texture;
            _imageBlob = Convert.ToBase64String(www.bytes);
        }

        /// <summary>
        /// False for the Error instance and for any empty blob.
        /// </summary>
        public bool Success
        {
            get { return !string.IsNullOrEmpty(_imageBlob); }
        }

        /// <summary>
        /// A pivot of (0, 0) puts the sprite's origin at its bottom-left corner.
        /// </summary>
        public Sprite GetSprite()
        {
            if (_sprite == null)
            {
                var texture = GetTexture();
                _sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            }
            return _sprite;
        }

        public Texture2D GetTexture()
        {
            if (_texture == null)
            {
                var imageBytes = Convert.FromBase64String(_imageBlob);
                // The 0 by 0 size is only a starting point, since LoadImage resizes the texture to
                // fit the decoded image.
                _texture = new Texture2D(0, 0);
                _texture.LoadImage(imageBytes);
            }

            return _texture;
        }

        public static ImageData Error()
        {
            return new ImageData(string.Empty);
        }
    }
}
