// Stand-in for Unity's JsonUtility: hands on to Newtonsoft.Json, serializing the public instance
// fields only (never properties), as Unity's serializer does for the game's plain classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private sealed class PublicFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                foreach (FieldInfo f in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) members.Add(f);
                return members;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new PublicFieldsResolver(),
            // A list a field starts with is replaced, not added to.
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }

        // Pretty printing indents by 4 spaces, as Unity does.
        public static string ToJson(object obj, bool prettyPrint)
        {
            var serializer = JsonSerializer.Create(settings);
            using (var sw = new StringWriter())
            using (var writer = new JsonTextWriter(sw))
            {
                if (prettyPrint)
                {
                    writer.Formatting = Formatting.Indented;
                    writer.Indentation = 4;
                }
                serializer.Serialize(writer, obj);
                writer.Flush();
                return sw.ToString();
            }
        }

        // As in Unity: null or "" gives default(T); malformed JSON throws ArgumentException.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            try { return JsonConvert.DeserializeObject<T>(json, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }
    }
}
