// Stand-in for the SDK maker's cloud-save service: each user's record (key -> text value) is a JSON file
// CloudSave/<user id>.json under the persistent data path. A read answers the service's reply,
// {"response":{"<user id>":{"<key>":"<value>",...}}}, holding the users that have any of the asked keys.
// Test hooks: Read(userId) and Write(userId, values) reach a record directly.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace CloudSave
{
    public static class CloudRecords
    {
        const string Folder = "CloudSave";

        // The reply to a read of these keys of these users' records.
        public static string Get(IList<string> userIds, IList<string> keys)
        {
            Dictionary<string, Dictionary<string, string>> response = new Dictionary<string, Dictionary<string, string>>();
            foreach (string userId in userIds)
            {
                Dictionary<string, string> record = Read(userId);
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (string key in keys)
                {
                    string value;
                    if (record.TryGetValue(key, out value))
                    {
                        values[key] = value;
                    }
                }
                if (values.Count > 0)
                {
                    response[userId] = values;
                }
            }
            return JsonSerializer.Serialize(new Dictionary<string, object> { { "response", response } });
        }

        // Sets the values.
        public static void Set(string userId, IDictionary<string, string> values)
        {
            Dictionary<string, string> record = Read(userId);
            foreach (KeyValuePair<string, string> v in values)
            {
                record[v.Key] = v.Value;
            }
            Write(userId, record);
        }

        // Sets each value that is larger than the stored one (or not stored yet); a level never goes down.
        public static void SetLarger(string userId, IDictionary<string, int> values)
        {
            Dictionary<string, string> record = Read(userId);
            foreach (KeyValuePair<string, int> v in values)
            {
                string stored;
                int storedValue;
                if (record.TryGetValue(v.Key, out stored) && int.TryParse(stored, out storedValue) && storedValue >= v.Value)
                {
                    continue;
                }
                record[v.Key] = v.Value.ToString();
            }
            Write(userId, record);
        }

        public static Dictionary<string, string> Read(string userId)
        {
            string path = RecordPath(userId);
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        public static void Write(string userId, Dictionary<string, string> record)
        {
            string path = RecordPath(userId);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(record));
        }

        static string RecordPath(string userId)
        {
            return Path.Combine(Application.persistentDataPath, Folder, userId + ".json");
        }
    }
}
