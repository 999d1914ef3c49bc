// Stand-in for Unity's serializer (the real engine is not available here): which fields are
// serialized, the defaults the loader gives them, setting them by name as a scene file would,
// copying them for Instantiate, and JsonUtility handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class SerializedFields
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Every serialized field of a type, base classes first, as Unity's serializer sees them.</summary>
        internal static IEnumerable<FieldInfo> Of(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(Flags)).Where(IsSerialized);
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && f.GetCustomAttribute<SerializeReference>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableElement(t);
        }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsArray) return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.IsClass || t.IsValueType);
        }

        static bool IsPlainClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Gives null serialized fields what Unity's loader gives them: empty arrays and lists, fresh plain objects.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Nesting stops after eight levels (depth 0 to 7). Unity's serializer goes down ten
            // levels before it stops.
            if (depth > 7) return;
            foreach (FieldInfo f in Of(target.GetType()))
            {
                if (f.GetValue(target) != null || f.GetCustomAttribute<SerializeReference>() != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType) value = Activator.CreateInstance(t);
                else if (IsPlainClass(t))
                {
                    value = Activator.CreateInstance(t);
                    FillDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        static FieldInfo Find(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Flags);
                if (f != null) return f;
            }
            throw new ArgumentException(type.Name + " has no field " + field);
        }

        /// <summary>Sets a field by name, as a scene or prefab file holds its value; arrays may be given as any sequence.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            FieldInfo f = Find(target.GetType(), field);
            f.SetValue(target, Convert(value, f.FieldType));
            return target;
        }

        /// <summary>Reads a field by name, as the inspector shows it.</summary>
        public static object Get(object target, string field) => Find(target.GetType(), field).GetValue(target);

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsArray && value is IEnumerable seq)
            {
                object[] items = seq.Cast<object>().ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType()), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is IEnumerable list)
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (object item in list) result.Add(Convert(item, type.GetGenericArguments()[0]));
                return result;
            }
            if (type.IsEnum) return Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type);
        }

        /// <summary>Copies the serialized state of one component to its clone, pointing references inside the cloned hierarchy at the clones.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (!f.IsStatic && !f.IsLiteral && (!script || IsSerialized(f)))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object clone) ? clone : o;
                case string _: return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map, depth));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || depth > 7 || typeof(Delegate).IsAssignableFrom(type)) return value;
            object result = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in Of(type)) f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
            return result;
        }
    }

    public static class JsonUtility
    {
        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                SerializedFields.Of(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                if (member.GetCustomAttribute<SerializeReference>() != null)
                {
                    // Unity keeps a [SerializeReference] value's subclass, and one object referenced
                    // from several fields stays one object.
                    if (typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
                    {
                        p.ItemTypeNameHandling = TypeNameHandling.Auto;
                        p.ItemIsReference = true;
                    }
                    else
                    {
                        p.TypeNameHandling = TypeNameHandling.Auto;
                        p.IsReference = true;
                    }
                }
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, s_Settings);

        /// <summary>
        /// Any JSON that Newtonsoft.Json can read is accepted, including a top-level array or a
        /// plain value. Unity's FromJson needs a JSON object and throws an ArgumentException
        /// otherwise.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, s_Settings);
    }

    public static class Application
    {
        /// <summary>The environment variable that points the data folder at a folder of this machine.</summary>
        public const string DataPathVariable = "ZALDALIA_DATA";

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "ZaldaLia");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This only sets Engine.QuitRequested. In a Unity player the call shuts the application
        /// down.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;

        /// <summary>
        /// The address is only recorded in Engine.OpenedUrls. Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Engine.OpenedUrls.Add(url);
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error with no stack trace. Unity sends them to its console and
        /// log file along with the calling stack.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
