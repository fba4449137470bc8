// Host: helpers that build UI objects in code the way the scene file held them, and the Inspector data loader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Shared builders for both scenes, plus the JSON loader that fills component fields.
    /// </summary>
    public static class Kit
    {
        // A RectTransform object under parent, centred on the parent's centre plus (x, y).
        public static GameObject Go(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rt = (RectTransform)go.transform;
            // Parented with worldPositionStays false and then sized and placed, so both values are
            // local to the parent; with no parent the object is a scene root.
            if (parent) rt.SetParent(parent, false);
            rt.sizeDelta = new Vector2(w, h);
            rt.anchoredPosition = new Vector2(x, y);
            // Deactivated only after it is built, so components the caller adds next do not wake
            // until it is activated.
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Throws InvalidCastException for a plain Transform; every object made by Go has a
        /// RectTransform.
        /// </summary>
        public static RectTransform Rt(Component c) => (RectTransform)c.transform;

        public static Image Img(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true)
        {
            var img = Go(name, parent, x, y, w, h, active).AddComponent<Image>();
            // The sprite is keyed by the object name, so objects with the same name share one
            // sprite.
            img.sprite = Placeholder(name);
            return img;
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text = "", float x = 0, float y = 0, float w = 400, float h = 60)
        {
            var t = Go(name, parent, x, y, w, h).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        // A button with a caption child named name + "_label"; onClick is the scene's binding (may be null).
        public static Button Btn(string name, Transform parent, string label, UnityAction onClick, float x = 0, float y = 0, float w = 160, float h = 110)
        {
            var b = Img(name, parent, x, y, w, h).gameObject.AddComponent<Button>();
            // A null label makes no caption child, for buttons whose caption objects the caller
            // adds itself.
            if (label != null) Text(name + "_label", b.transform, label, 0, 0, w, h);
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        public static T Slide<T>(string name, Transform parent, float x, float y, float w, out Image fill) where T : Slider
        {
            // Track and fill are both w wide and 30 high; the fill is a child image handed back
            // through fill.
            var s = Img(name, parent, x, y, w, 30).gameObject.AddComponent<T>();
            fill = Img(name + "_fill", s.transform, 0, 0, w, 30);
            return s;
        }

        public static TMP_Dropdown Drop(string name, Transform parent, float x, float y, UnityAction<int> onChanged)
        {
            var d = Img(name, parent, x, y, 360, 80).gameObject.AddComponent<TMP_Dropdown>();
            d.captionText = Text(name + "_caption", d.transform, "", 0, 0, 360, 80);
            d.onValueChanged.AddListener(onChanged);
            return d;
        }

        // A closed full-screen overlay with a window; tapping outside the window closes it (ClosePad on the window).
        public static GameObject Panel(string name, Transform parent, float w, float h, out Transform window)
        {
            // Full-screen size is read from Screen at build time, and the overlay starts inactive
            // until something activates it.
            var panel = Img(name, parent, 0, 0, Screen.width, Screen.height, false).gameObject;
            var win = Img(name + "_window", panel.transform, 0, 0, w, h);
            var pad = win.gameObject.AddComponent<EvlaLio.Plugins.ClosePad>();
            pad.allowClickChildren = true;
            // The close event only deactivates the overlay; the panel and its components stay
            // built for the next opening.
            pad.evt_onClose.AddListener(() => panel.SetActive(false));
            window = win.transform;
            return panel;
        }

        /// <summary>
        /// Each call makes a new delegate capturing go, for use as a click or event listener.
        /// </summary>
        public static UnityAction Open(GameObject go) => () => go.SetActive(true);
        public static UnityAction Close(GameObject go) => () => go.SetActive(false);

        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        // Art is a blank placeholder: one plain Sprite per name.
        public static Sprite Placeholder(string name)
        {
            // A new sprite is made when the name is absent or the cached one tests false, as a
            // destroyed Unity object does.
            if (!sprites.TryGetValue(name, out var s) || !s) sprites[name] = s = new Sprite(name);
            return s;
        }

        // The Inspector data: { "ComponentType": { "field": value } } applied to every such component under the roots.
        public static void ApplyData(string file, params GameObject[] roots)
        {
            // Throws if the file is missing or its top level is not a JSON object.
            var data = JObject.Parse(File.ReadAllText(file));
            var serializer = JsonSerializer.Create(Settings);
            // Inactive objects are included, so closed panels and prefab templates get their data
            // too; entries match by short type name, and an entry that is not an object is
            // skipped.
            foreach (var root in roots)
                foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
                    if (data[c.GetType().Name] is JObject fields)
                        using (var reader = fields.CreateReader()) serializer.Populate(reader, c);
        }

        /// <summary>
        /// Replace makes a list in the JSON take the place of the field's list instead of adding to
        /// it.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new UnityAssetConverter() },
        };

        // Serializes what Unity's serializer does: public fields and [SerializeField] private ones, no properties.
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var list = new List<MemberInfo>();
                // Walks from the type up through its bases; the DeclaredOnly lookup per level plus
                // the name check keeps the most derived field when a base declares one with the
                // same name.
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !list.Exists(m => m.Name == f.Name))
                            list.Add(f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                // Marks each field readable and writable so Populate can set private fields too.
                p.Readable = p.Writable = true;
                return p;
            }
        }

        // Sprite and AudioClip from a name (a blank placeholder), Color from "#RRGGBB" or "#RRGGBBAA".
        class UnityAssetConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(Sprite) || t == typeof(Color) || t == typeof(AudioClip);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
            {
                // A token that is not a string gives null here.
                var str = reader.Value as string;
                // Color is handled before the empty check, so a missing value still yields a
                // colour, never null.
                if (t == typeof(Color)) return ParseColor(str);
                if (string.IsNullOrEmpty(str)) return null;
                // Sprites come from the shared placeholder cache, so one name always gives the
                // same sprite; an audio clip is made new for each value.
                if (t == typeof(Sprite)) return Placeholder(str);
                return new AudioClip(str, 1f);
            }
        }

        public static Color ParseColor(string hex)
        {
            // Each two hex digits become a channel from 0 to 1, and a pair past the end gives 1:
            // "#FF8000" gives (1, 0.502, 0, 1), and null gives opaque white. A pair that is not
            // hex throws FormatException.
            hex = (hex ?? "").TrimStart('#');
            float C(int i) => i + 2 <= hex.Length ? Convert.ToInt32(hex.Substring(i, 2), 16) / 255f : 1f;
            return new Color(C(0), C(2), C(4), C(6));
        }
    }
}
