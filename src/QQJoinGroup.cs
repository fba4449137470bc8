using UnityEngine;
/// <summary>
/// QQ加群按钮
/// </summary>
public class QQJoinGroup : MonoBehaviour
{
    /// <summary>
    /// 安卓群号 Key
    /// </summary>
    public string androidKey = "YOUR_ANDROID_GROUP_KEY";

    /// <summary>
    /// Key
    /// </summary>
    public string iOSKey = "YOUR_IOS_GROUP_KEY";
    /// <summary>
    /// 群号
    /// </summary>
    public string iOSGroupID = "YOUR_GROUP_ID";
    /// <summary>
    /// 执行加群操作
    /// </summary>
    public void Join()
    {
        Debug.Log("拉起加群");
        AndroidJoinQQGroup(androidKey);


    }
    /// <summary>
    /// 安卓方法
    /// </summary>
    /// <param name="key"></param>
    public static void AndroidJoinQQGroup(string key)
    {
        //判断
        if (!string.IsNullOrEmpty(key)&&Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("进入平台加群测试");
            // Reached only on Android with a non-empty key. The current activity must define a
            // JoinQQGroup method taking one string, or this call fails at runtime.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            jo.Call("JoinQQGroup", key);
        }
    }
    /// <summary>
    /// IOS方法
    /// </summary>
    /// <param name="groupUin"></param>
    /// <param name="key"></param>
    public static void IosJoinQQGroup(string groupUin, string key)
    {
        if (string.IsNullOrEmpty(groupUin))
        {
            return;
        }
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
    }
}
