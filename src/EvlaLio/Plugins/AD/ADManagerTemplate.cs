/*
 * Scene component that sets the static Instance, initializes every handler in list order and then
 * sends the configured preload requests, all from Awake. Load, check and play calls forward to the
 * first handler, so the list needs at least one entry or those calls throw
 * ArgumentOutOfRangeException. The PlayAD overloads narrow the three-way result callback down to
 * success and failure actions.
 */
using EvlaLio.Plugins.Toast;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins.AD
{
    public class ADManagerTemplate:MonoBehaviour
    {
        public static ADManagerTemplate Instance;
        public List<ADHandler> handlers;
        public List<ADRequest> InitLoadRequests;
        private void Awake()
        {
            // Running from Awake sets Instance before any Start method can read it.
            InitSDK();
        }
        public void InitSDK()
        {

            Instance = this;
            foreach(var handle in handlers )
            {
                handle.Init();
            }
           
            // Loads start only after the loop above has initialized every handler.
            foreach(var request in InitLoadRequests )
            {
                LoadAD(request);
            }


        }
        public void PlayTest()
        {
            var request = new ADRequest
            {
                adType = ADType.Reward,
                channel = ADChannelType.Any
            };

            // Test path: each result is reported as both a log line and a toast.
            var callback = new UnityAction<PlayADResultType>((x) =>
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

            });

            PlayAD(request, callback);

        }

        public void LoadAD(ADRequest request)
        {

            // Only the first handler is used, so the order of the handlers list decides the
            // provider.
            handlers[0].LoadAD(request);


        }
        public ADCheckResult CheckAD(ADRequest request)
        {
            return handlers[0].CheckAD(request);
        }

        public void PlayAD(ADRequest request, UnityAction onSuccessed)
        {

            // A null failure action means failures are ignored.
            PlayAD(request, onSuccessed, null);
        }

        public void PlayAD(ADRequest request, UnityAction<PlayADResultType> callBack = null)
        {


            handlers[0].PlayAD(request, callBack);
        }

        public void PlayAD(ADRequest request, UnityAction onSuccessed, UnityAction onFailure)
        {
            UnityAction<PlayADResultType> callback = null;
            callback += (PlayADResultType x) =>
            {
                switch (x)
                {
                    case PlayADResultType.failure:
                        onFailure?.Invoke();
                        break;
                    case PlayADResultType.successed:
                        onSuccessed?.Invoke();
                        break;
                    // A clicked result counts as success.
                    case PlayADResultType.clicked:
                        onSuccessed?.Invoke();
                        break;
                }


            };
            PlayAD(request, callback);
        }


        /// <summary>
        /// 根据广告请求，和当前填充率，eCPM等数据，获取本回合最佳的广告处理器
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        private ADHandler GetBestHandler_ToLoadAD(ADRequest request)
        {
            // Selection is fixed to the first handler, whatever the request.
            return handlers[0];
        }


    }
}
