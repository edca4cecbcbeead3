/*
 * Keeps settings such as Token, UserInfo and SetRole in one JSON object, loaded once into the
 * shared Instance. Every Put or Remove rewrites the whole object to storage.json under the user's
 * application data folder. All access takes one lock, so concurrent calls are applied one at a
 * time.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace PRISAVIO.Utils
{
    /// <summary>
    /// 本地存储：一个 JSON 文件，放在用户的应用数据目录，每次写入立即落盘
    /// </summary>
    public class AppStorage
    {
        public static AppStorage Instance { get; } = new AppStorage();

        private readonly object _lock = new();
        private readonly string _path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PRISAVIO", "storage.json");
        private readonly JObject _data;

        public AppStorage()
        {
            _data = File.Exists(_path) ? JObject.Parse(File.ReadAllText(_path)) : new JObject();
        }

        public T Get<T>(string key, T defaultValue)
        {
            lock (_lock)
            {
                // A key stored as JSON null returns null rather than defaultValue, which is why
                // callers test the result with IsNullOrEmpty.
                return _data.TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;
            }
        }

        public void Put<T>(string key, T value)
        {
            lock (_lock)
            {
                _data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                Save();
            }
        }

        public void Remove(string key)
        {
            lock (_lock)
            {
                _data.Remove(key);
                Save();
            }
        }

        private void Save()
        {
            // The folder may not exist yet before the first write.
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, _data.ToString());
        }
    }
}
