/*
 * Defines the contract each ad provider implements, which is init, load, readiness check and play
 * with a result callback. It also defines the request and check-result types passed through that
 * contract. ADCheckResult is read from JSON through its own converter, which builds the object
 * from three named fields.
 */
using EvlaLio.Plugins.Toast;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins.AD
{
    /// <summary>
    /// 广告处理器基类 
    /// </summary>
    public abstract class ADHandler : MonoBehaviour
    {
        /// <summary>
        /// ADManagerTemplate.InitSDK calls this on every handler before it sends any load request.
        /// </summary>
        public abstract void Init();
        /// <summary>
        /// 加载广告
        /// </summary>
        /// <param name="request"></param>
        public abstract void LoadAD(ADRequest request);
        /// <summary>
        /// 检查现在是否有广告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public abstract ADCheckResult CheckAD(ADRequest request);
        /// <summary>
        /// 播放广告
        /// </summary>
        /// <param name="request"></param>
        /// <param name="callback"></param>
        public abstract void PlayAD(ADRequest request, UnityAction<PlayADResultType> callback);
    }


    /// <summary>
    /// 广告请求
    /// </summary>
    [System.Serializable]
    public class ADRequest
    {
        public ADType adType;
        /// <summary>
        /// 渠道id,给ToponAD这个arraylist取值用，默认取0号广告
        /// 广告位数组的时候起决定作用
        /// </summary>
        public int channel;
    }

    /// <summary>
    /// 广告检查结果
    /// </summary>
    [System.Serializable]
    [JsonConverter(typeof(ADCheckResultConverter))]
    public class ADCheckResult
    {
        /// <summary>
        /// ToponHandler fills isReady from the SDK and sets isLoading to false; it leaves AdInfo
        /// unset.
        /// </summary>
        public bool isLoading;
        public bool  isReady;
        public string AdInfo;
    }

    public class ADCheckResultConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Accepts any type; it takes effect only where it is attached, here on ADCheckResult.
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Reads the whole object first, then picks isLoading, isReady and AdInfo by key name,
            // so any other keys are ignored.
            JObject jsonObject = serializer.Deserialize<JObject>(reader);

            return new ADCheckResult
            {
                isLoading = jsonObject.Value<bool>("isLoading"),
                isReady = jsonObject.Value<bool>("isReady"),
                AdInfo = jsonObject.Value<string>("AdInfo")
            };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }
    }



}
