/*
 * Static bridge to a Java plugin class: InitSDK looks up the class, fetches the current Unity
 * activity and passes it to the plugin through SetContext. Each public call first checks
 * isSDKReady and initializes lazily, so callers need not call InitSDK themselves.
 */
using UnityEngine;

namespace EvlaLio.Plugins.Android
{



    /// <summary>
    /// 这里执行sdk的底层Api调用
    /// </summary>
    public static class EIAndroidSDK
    {
        public static AndroidJavaClass sdkClass;
        public static AndroidJavaObject unityActivity;

        /// <summary>
        /// Both handles must be set; if InitSDK fails part way, one stays null and the next call
        /// retries.
        /// </summary>
        public static bool isSDKReady => sdkClass != null && unityActivity != null;
        public static void InitSDK()
        {
            sdkClass = new AndroidJavaClass("com.welnera.andriodsdk.EIAndroidSDK");
            unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            sdkClass.CallStatic("SetContext", unityActivity);

        }


        public static void ShowToast(string message)
        {
            if(!isSDKReady)
            {
                InitSDK();
            }
            sdkClass.CallStatic("ShowToast", message);
        }
        /// <summary>
        /// 加入QQ群
        /// </summary>
        /// <param name="key">qq群参数 &key= 这一段获取</param>
        public static void JoinQQGroup(string key)
        {
            if (!isSDKReady)
            {
                InitSDK();
            }
            sdkClass.CallStatic("JoinQQGroup", key);
        }


        /// <summary>
        /// Same as JoinQQGroup, but returns the bool result of the Java call.
        /// </summary>
        public static bool JoinQQGroup_Bool(string key)
        {
            if (!isSDKReady)
            {
                InitSDK();
            }
            return sdkClass.CallStatic<bool>("joinQQGroup_Bool", key);
        }
    }

}
