// Stand-in for the UnityEngine engine (not the real engine): loads the prefab data that ships
// with the game in Resources/ beside the assemblies, as JSON.
//
// A GameObject prefab is {"name", "layer", "position", "scale", "components", "children"} (all but
// name optional; position and scale are local). Each component is {"type": <C# type name, engine
// types without "UnityEngine.">, <field or property>: <value>, ...}; values are read with
// Newtonsoft.Json into the member's type, except that a GameObject or Transform member takes the
// name of an object of the same prefab. Any other asset (PhysicsMaterial2D, Material) is an object
// of its own fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });

        public static Object Load(string path) { return Load<GameObject>(path); }

        /// <summary>The asset at that path below Resources/, or null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!assets.TryGetValue(path, out Object asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file))
                    return null;
                JObject data = JObject.Parse(File.ReadAllText(file));
                string name = (string)data["name"] ?? Path.GetFileName(path);
                if (typeof(T) == typeof(GameObject))
                    asset = new GameObject(name, data);
                else
                {
                    asset = (Object)Activator.CreateInstance(typeof(T), true);
                    SetMembers(asset, data, null);
                }
                asset.name = name;
                assets[path] = asset;
            }
            return asset as T;
        }

        internal static GameObject Build(GameObject prefab)
        {
            GameObject root = null;
            Engine.Build(() =>
            {
                List<(Component, JObject)> members = new List<(Component, JObject)>();
                root = Make(prefab.prefab, null, members);
                foreach ((Component component, JObject data) in members)
                    SetMembers(component, data, root);
            });
            root.name = prefab.name + "(Clone)";
            return root;
        }

        static GameObject Make(JObject data, Transform parent, List<(Component, JObject)> members)
        {
            GameObject gameObject = new GameObject((string)data["name"]);
            gameObject.layer = (int?)data["layer"] ?? 0;
            gameObject.transform.SetParent(parent, false);
            gameObject.transform.localPosition = data["position"]?.ToObject<Vector3>() ?? Vector3.zero;
            gameObject.transform.localScale = data["scale"]?.ToObject<Vector3>() ?? new Vector3(1, 1, 1);
            foreach (JObject component in data["components"] ?? new JArray())
                members.Add((gameObject.AddComponent(FindType((string)component["type"])), component));
            foreach (JObject child in data["children"] ?? new JArray())
                Make(child, gameObject.transform, members);
            return gameObject;
        }

        static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name) ?? assembly.GetType("UnityEngine." + name);
                if (type != null)
                    return type;
            }
            throw new ArgumentException("No component type named " + name);
        }

        static void SetMembers(object target, JObject data, GameObject root)
        {
            foreach (JProperty property in data.Properties().Where(p => p.Name != "type"))
            {
                MemberInfo member = null;
                for (Type t = target.GetType(); member == null && t != null; t = t.BaseType)
                    member = t.GetMember(property.Name, MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault();
                if (member == null)
                    throw new ArgumentException(target.GetType().Name + " has no member " + property.Name);
                Type type = member is FieldInfo field ? field.FieldType : ((PropertyInfo)member).PropertyType;
                object value;
                if (type == typeof(GameObject))
                    value = Find(root, (string)property.Value);
                else if (type == typeof(Transform))
                    value = Find(root, (string)property.Value).transform;
                else
                    value = property.Value.ToObject(type, serializer);
                if (member is FieldInfo f)
                    f.SetValue(target, value);
                else
                    ((PropertyInfo)member).SetValue(target, value);
            }
        }

        static GameObject Find(GameObject root, string name)
        {
            if (root.name == name)
                return root;
            foreach (Transform child in root.transform.children)
            {
                GameObject found = Find(child.gameObject, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
