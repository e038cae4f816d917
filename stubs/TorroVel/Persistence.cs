// Stand-in for the maker's client library TorroVel: encrypted key-value files, JSON helpers, time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TorroVel
{
    public interface IPersistence
    {
        T Get<T>(string key);
        T Get<T>(string key, T defaultValue);
        void Put(string key, object value);
        bool Contains(string key);
    }

    /// <summary>
    /// One file per key in the folder, AES-encrypted with the key given; the content is JSON with
    /// type names where the declared type is not enough (so a Hashtable or a cache class round-trips).
    /// </summary>
    public class FilePersistence : IPersistence
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
        private readonly string folder;
        private readonly byte[] key;

        public FilePersistence(string folderPath, byte[] key)
        {
            folder = folderPath;
            this.key = key;
        }

        public T Get<T>(string key)
        {
            return Get(key, default(T));
        }

        public T Get<T>(string key, T defaultValue)
        {
            string path = PathFor(key);
            if (!File.Exists(path))
                return defaultValue;
            try
            {
                return JsonConvert.DeserializeObject<T>(Encryption.Decrypt(File.ReadAllBytes(path), this.key), JsonSettings);
            }
            catch (Exception e)
            {
                Debug.LogWarning("FilePersistence: cannot read " + path + ": " + e.Message);
                return defaultValue;
            }
        }

        public void Put(string key, object value)
        {
            Directory.CreateDirectory(folder);
            string json = JsonConvert.SerializeObject(value, typeof(object), JsonSettings);
            File.WriteAllBytes(PathFor(key), Encryption.Encrypt(json, this.key));
        }

        public bool Contains(string key)
        {
            return File.Exists(PathFor(key));
        }

        private string PathFor(string key)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                key = key.Replace(c, '_');
            return Path.Combine(folder, key + ".dat");
        }
    }

    /// <summary>The library's own store, under Application.persistentDataPath.</summary>
    public static class Persistence
    {
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("TorroVel-default-persistence-key");

        private static FilePersistence Store
        {
            get { return new FilePersistence(Path.Combine(Application.persistentDataPath, "torrovel"), Key); }
        }

        public static T Get<T>(string key, T defaultValue)
        {
            return Store.Get(key, defaultValue);
        }

        public static void Put(string key, object value)
        {
            Store.Put(key, value);
        }
    }

    public static class Encryption
    {
        /// <summary>"0aff..." to bytes; throws FormatException on anything that is not hex.</summary>
        public static byte[] StringToByteArray(string hex)
        {
            if (hex.Length % 2 != 0)
                throw new FormatException("Hex string of odd length: " + hex);
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        // AES-CBC; the random IV is written in front of the cipher text.
        internal static byte[] Encrypt(string text, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = aes.IV;
                byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);
                byte[] result = new byte[iv.Length + data.Length];
                iv.CopyTo(result, 0);
                data.CopyTo(result, iv.Length);
                return result;
            }
        }

        internal static string Decrypt(byte[] data, byte[] key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                byte[] cipher = new byte[data.Length - 16];
                Array.Copy(data, 16, cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
            }
        }
    }

    /// <summary>Reads one value or an array of values into a List of T.</summary>
    public class SingleOrArrayConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(List<T>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Null)
                return null;
            if (token.Type == JTokenType.Array)
                return token.ToObject<List<T>>(serializer);
            return new List<T> { token.ToObject<T>(serializer) };
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    public static class Utils
    {
        /// <summary>Seconds since 1970-01-01 UTC.</summary>
        public static long GetEpochTimestamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
