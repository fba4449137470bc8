/*
 * Holds the ad-channel handlers and routes every ad request to the first of them. InitSDK, run
 * from Awake, publishes the static Instance, instantiates each handler prefab under this object,
 * initializes them all and then preloads each startup request. Load, check and play all go to
 * handlers[0]. With no handlers, checks report ready and plays report success immediately, so
 * rewards still go through. The callback-pair PlayAD overloads translate the result into success
 * or failure calls.
 */
using System.Collections.Generic;
using EvlaLio.Plugins.Toast;
using UnityEngine;
using UnityEngine.Events;
namespace EvlaLio.Plugins.AD
{
    public class EIAD : MonoBehaviour
    {
        /// <summary>
        /// Set in InitSDK; a later EIAD simply replaces it.
        /// </summary>
        public static EIAD Instance;
        public List<ADHandler> handlers { get; set; }
        /// <summary>
        /// Prefabs, each instantiated once in InitSDK to fill handlers. Their order decides which
        /// one comes first and is therefore used.
        /// </summary>
        public List<ADHandler> pre_handlers = new List<ADHandler>();
        public List<ADRequest> InitLoadRequests;

        private void Awake()
        {
            InitSDK();
        }


        public void InitSDK()
        {
            Instance = this;
            //生成备选的广告渠道管理器
            handlers = new List<ADHandler>();
            foreach (var pre_handler in this.pre_handlers)
            {
                ADHandler handler = Instantiate(pre_handler, this.transform);
                handlers.Add(handler);
            }

            //初始化所有的广告渠道管理器
            foreach (var handler in handlers)
            {
                handler.Init();
            }

            //初始化时候加载的广告,每个都要
            foreach (var request in this.InitLoadRequests)
            {
                // Runs after every handler is initialized, since loading goes through handlers[0].
                this.LoadAD(request);
            }
        }

        //测试调用
        public void PlayTest()
        {
            // Plays a reward ad on any channel and reports each outcome through a toast and the
            // log.
            ADRequest request = new ADRequest()
            {
                adType = ADType.Reward,
                channel = ADChannelType.Any
            };

            UnityAction<PlayADResultType> action = (x) =>
            {
                switch (x)
                {
                    case PlayADResultType.failure:
                        Debug.Log("播放广告失败");
                        SystemToast.ShowToast("播放广告失败");
                        break;
                    case PlayADResultType.successed:
                        SystemToast.ShowToast("播放广告成功");
                        Debug.Log("播放广告成功");
                        break;
                    case PlayADResultType.clicked:
                        SystemToast.ShowToast("播放广告成功,且玩家误点广告");
                        Debug.Log("播放广告成功,且玩家误点广告");
                        break;
                }
            };

            this.PlayAD(request, action);
        }


        public void LoadAD(ADRequest request)
        {
            if (handlers.Count > 0)
            {
                handlers[0].LoadAD(request);
            }
        }

        public ADCheckResult CheckAD(ADRequest request)
        {
            if (handlers.Count > 0)
            {
                return handlers[0].CheckAD(request);
            }
            else
            {
                // With no handlers the ad counts as ready.
                return new ADCheckResult() { isReady = true };
            }
        }

        public void PlayAD(ADRequest request, UnityAction<PlayADResultType> callBack = null)
        {
            if (handlers.Count > 0)
            {
                handlers[0].PlayAD(request, callBack);
            }
            else
            {
                // With no handlers, success is reported at once so the caller's reward path still
                // runs.
                callBack?.Invoke(PlayADResultType.successed);
            }
        }

        public void PlayAD(ADRequest request, UnityAction onSuccessed)
        {
            // Passing null for the failure callback means a failed play calls nothing.
            this.PlayAD(request, onSuccessed, null);
        }

        public void PlayAD(ADRequest request, UnityAction onSuccessed,UnityAction onFailure)
        {
            UnityAction<PlayADResultType> action = null;
            // Clicked counts as success, so a click on the ad still rewards.
            action += (x) =>
            {
                switch (x)
                {
                    case PlayADResultType.successed:
                        onSuccessed?.Invoke();
                        break;
                    case PlayADResultType.failure:
                        onFailure?.Invoke();
                        break;
                    case PlayADResultType.clicked:
                        onSuccessed?.Invoke();
                        break;

                }
            };
            // action is typed UnityAction<PlayADResultType>, so this call resolves to the
            // handler-dispatching overload and not back to this one.
            this.PlayAD(request, action);
        }

        /// <summary>
        /// Always picks the first handler; an empty list makes the indexer throw.
        /// </summary>
        private ADHandler GetBestHandler_ToLoadAD(ADRequest request)
        {
            return handlers[0];
        }
    }
}
