// Stand-in of the engine's Android bridge (UnityEngine.AndroidJavaClass/AndroidJavaObject, UnityEngine.Android.Permission): logs each call, returns defaults.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;
        protected AndroidJavaObject(string className, bool quiet) { this.className = className; }

        protected void Log(string what, object[] args) =>
            Debug.Log($"[Android stand-in] {className}.{what}({string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null"))})");

        // A Java object result is a stand-in object (as on a device); anything else is default.
        protected T Result<T>(string member) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member, true) : default;

        public void Call(string method, params object[] args) => Log(method, args);
        public void CallStatic(string method, params object[] args) => Log(method, args);
        public T CallStatic<T>(string method, params object[] args) { Log(method, args); return Result<T>(method); }
        public T GetStatic<T>(string field) { Log(field, null); return Result<T>(field); }
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { Log("<class>", null); }
    }
}

namespace UnityEngine.Android
{
    public static class Permission
    {
        public static void RequestUserPermissions(string[] permissions) =>
            Debug.Log("[Android stand-in] RequestUserPermissions(" + string.Join(", ", permissions ?? new string[0]) + ")");

        // As on a desktop player: nothing to ask, so granted.
        public static bool HasUserAuthorizedPermission(string permission)
        {
            Debug.Log("[Android stand-in] HasUserAuthorizedPermission(" + permission + ")");
            return true;
        }
    }
}
