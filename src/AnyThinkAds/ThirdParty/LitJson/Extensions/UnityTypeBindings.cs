/*
 * Adds JsonWriter helpers that write a property name and its value in one call, and registers
 * LitJson exporters that write Unity value types as JSON objects of their components. The static
 * constructor calls Register, so the first use of UnityTypeBindings installs the bindings, and the
 * registerd flag turns later Register calls into no-ops. Type is the one binding here with both an
 * exporter and an importer, and it round-trips through its full name.
 */
using System;
using AnyThinkAds.ThirdParty.LitJson;
using AnyThinkAds.ThirdParty.LitJson.Extensions;
using UnityEngine;

namespace AnyThinkAds.ThirdParty.LitJson.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Overload resolution picks this version for integral arguments. Color32 channels (byte)
        /// and RectOffset sides (int) convert better to Int64 than to Double, so they are written
        /// as whole numbers: a red channel of 255 stays 255.
        /// </summary>
        public static void WriteProperty(this JsonWriter w, String name, Int64 value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, String name, String value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }

        public static void WriteProperty(this JsonWriter w, String name, Boolean value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }

        /// <summary>
        /// Float components of vectors, quaternions, colors and rects widen to Double here, so the
        /// value written is the widened one: 0.1f arrives as 0.100000001490116..., not 0.1.
        /// </summary>
        public static void WriteProperty(this JsonWriter w, String name, Double value)
        {
            w.WritePropertyName(name);
            w.Write(value);
        }
    }
}

namespace AnyThinkAds.ThirdParty.LitJson
{
    public static class UnityTypeBindings
    {
        private static bool registerd;

        static UnityTypeBindings()
        {
            Register();
        }

        public static void Register()
        {
            // Skips the body once it has run, whether it was reached from the static constructor
            // or from an explicit call.
            if (registerd) return;

            registerd = true;

            JsonMapper.RegisterExporter<Type>((v, w) => w.Write(v.FullName));
            // FullName carries no assembly name, so Type.GetType only finds types in the calling
            // assembly or mscorlib. It returns null for any other name, so Unity or game types may
            // import as null.
            JsonMapper.RegisterImporter<String, Type>((s) => { return Type.GetType(s); });

            // These are kept as local delegates so the Vector2 and Vector3 exporters and the
            // Bounds exporter share one object layout.
            Action<Vector2, JsonWriter> writeVector2 = (v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteObjectEnd();
            };

            Action<Vector3, JsonWriter> writeVector3 = (v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteProperty("z", v.z);
                w.WriteObjectEnd();
            };

            JsonMapper.RegisterExporter<Vector2>((v, w) => writeVector2(v, w));

            JsonMapper.RegisterExporter<Vector3>((v, w) => writeVector3(v, w));

            JsonMapper.RegisterExporter<Vector4>((v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteProperty("z", v.z);
                w.WriteProperty("w", v.w);
                w.WriteObjectEnd();
            });

            JsonMapper.RegisterExporter<Quaternion>((v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteProperty("z", v.z);
                w.WriteProperty("w", v.w);
                w.WriteObjectEnd();
            });

            JsonMapper.RegisterExporter<Color>((v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("r", v.r);
                w.WriteProperty("g", v.g);
                w.WriteProperty("b", v.b);
                w.WriteProperty("a", v.a);
                w.WriteObjectEnd();
            });

            JsonMapper.RegisterExporter<Color32>((v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("r", v.r);
                w.WriteProperty("g", v.g);
                w.WriteProperty("b", v.b);
                w.WriteProperty("a", v.a);
                w.WriteObjectEnd();
            });

            // Writes {"center":{...},"size":{...}}, and each inner object has the x, y, z layout
            // of writeVector3.
            JsonMapper.RegisterExporter<Bounds>((v, w) =>
            {
                w.WriteObjectStart();
                w.WritePropertyName("center");
                writeVector3(v.center, w);
                w.WritePropertyName("size");
                writeVector3(v.size, w);
                w.WriteObjectEnd();
            });

            JsonMapper.RegisterExporter<Rect>((v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("x", v.x);
                w.WriteProperty("y", v.y);
                w.WriteProperty("width", v.width);
                w.WriteProperty("height", v.height);
                w.WriteObjectEnd();
            });

            JsonMapper.RegisterExporter<RectOffset>((v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("top", v.top);
                w.WriteProperty("left", v.left);
                w.WriteProperty("bottom", v.bottom);
                w.WriteProperty("right", v.right);
                w.WriteObjectEnd();
            });
        }
    }
}
