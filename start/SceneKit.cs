using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ZaldaLia.Start
{
    /// <summary>
    /// What a scene file holds, made by hand: objects with their components and serialized
    /// fields, UI texts and images at screen positions, and the text assets shipped in src/Texts.
    /// </summary>
    public static class SceneKit
    {
        static readonly Dictionary<string, TextAsset> s_TextAssets = new Dictionary<string, TextAsset>();

        public static GameObject Obj(string name, Transform parent = null, bool active = true, string tag = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (tag != null) go.tag = tag;
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>Adds a component with its serialized fields set by name.</summary>
        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            T component = go.AddComponent<T>();
            Set(component, fields);
            return component;
        }

        public static T Add<T>(string name, Transform parent = null, params (string field, object value)[] fields) where T : Component =>
            Add<T>(Obj(name, parent), fields);

        public static T Set<T>(T target, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields) SerializedFields.Set(target, field, value);
            return target;
        }

        /// <summary>A UI text at a screen position; a translated one is tagged for LanguageManager, which finds its line by the object's name.</summary>
        public static TextMeshProUGUI Text(string name, Transform parent, Vector2 position, string text = "", bool translate = false)
        {
            GameObject go = Obj(name, parent, true, translate ? "TranslateTarget" : null);
            go.transform.position = position;
            TextMeshProUGUI tmp = go.AddComponent<TextMeshProUGUI>();
            tmp.text = text;
            return tmp;
        }

        public static Image Image(string name, Transform parent, Vector2 position, bool enabled = true)
        {
            GameObject go = Obj(name, parent);
            go.transform.position = position;
            Image image = go.AddComponent<Image>();
            image.enabled = enabled;
            return image;
        }

        /// <summary>A menu's highlight image, hidden until the menu moves it onto a target.</summary>
        public static Image Highlight(Transform parent)
        {
            Image image = Image("Highlight", parent, Vector2.zero, false);
            image.raycastTarget = false;
            ScreenText.Highlights.Add(image);
            return image;
        }

        /// <summary>Select targets laid out top to bottom as children of one parent, each a translated text named after its line.</summary>
        public static GameObject[] Column(Transform parent, Vector2 top, params string[] names)
        {
            var targets = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
                targets[i] = Text(names[i], parent, top + new Vector2(0f, -40f * i), names[i], true).gameObject;
            return targets;
        }

        /// <summary>A text file shipped in src/Texts, loaded once.</summary>
        public static TextAsset TextFile(string file)
        {
            if (!s_TextAssets.TryGetValue(file, out TextAsset asset))
            {
                asset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Texts", file))) { name = Path.GetFileNameWithoutExtension(file) };
                s_TextAssets[file] = asset;
            }
            return asset;
        }

        /// <summary>The same text file in every language slot.</summary>
        public static TextAsset[] PerLanguage(string file)
        {
            var assets = new TextAsset[Enum.GetValues(typeof(Language)).Length];
            for (int i = 0; i < assets.Length; i++) assets[i] = TextFile(file);
            return assets;
        }
    }
}
