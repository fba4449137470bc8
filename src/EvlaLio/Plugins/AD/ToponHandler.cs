using AnyThinkAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins.AD
{
    public class ToponHandler : ADHandler
    {
        string appKey = "YOUR_TOPON_APP_KEY";
        string appID = "YOUR_TOPON_APP_ID";

        static ATCallbackListener atCallbackListener;

        /// <summary>
        /// Debug logging is on and the sub channel is a test value; both go to the SDK as given
        /// here.
        /// </summary>
        public override void Init()
        {
            /** If you have several channels, you can set the name of the channel by this method
             * 如果你有多个渠道，可以通过方法设置渠道名称
            */
            ATSDKAPI.setSubChannel("unity3d_test_subchannel");
            /** If Enable debug log printing, set to 'true' for testing, set to 'false' for releasing
             * 是否打印sdk日志，测试阶段可设置true，正式打包时设置为false
             */
            ATSDKAPI.setLogDebug(true);
            /** Set user's location infomation, so you can see which country your ad is from
             * 接入TopOn后台会展示用户所在地区的广告请求量数据，
             * 以及各地区的广告填充率、点击率，从而帮助开发者更便捷有效的投放广告
    */
            ATSDKAPI.getUserLocation(new GetLocationListener());

            /**
             * Please call the initSDK api and pass in your publisher ID and App key for SDK initialization before requesting ads.
             * 请在请求广告前调用initSDK接口，并传入您的PublisherID和App key完成SDK初始化
             * */
            ATSDKAPI.initSDK(appID, appKey);


            // One listener for every handler, kept across repeated Init calls: the SDK keeps only
            // the last listener set, so no handler's pending play callbacks are lost.
            if (atCallbackListener == null)
            {
                atCallbackListener = new ATCallbackListener();
            }

            ATRewardedVideo.Instance.setListener(atCallbackListener);
        }


        /// <summary>
        /// Only rewarded ads are loaded. Other types are ignored.
        /// </summary>
        public override void LoadAD(ADRequest request)
        {
            switch (request.adType)
            {
                case ADType.Reward:
                    LoadReward(request.channel);
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Returns null for every type except Reward, and PlayAD then stops without calling back.
        /// </summary>
        public override ADCheckResult CheckAD(ADRequest request)
        {
            ADCheckResult checkResult = null;
            switch (request.adType)
            {
                case ADType.Reward:
                    checkResult = CheckRewardAD(request.channel);
                    break;
                case ADType.Interstitial:
                    break;
                case ADType.Video:
                    break;
                case ADType.Banner:
                    break;
                case ADType.Native:
                    break;
                case ADType.Splash:
                    break;
            }
            return checkResult;
        }

        public override void PlayAD(ADRequest request, UnityAction<PlayADResultType> callback)
        {

            // Checks first, then always requests a load. A ready ad is shown, and the next one is
            // requested in advance.
            ADCheckResult check = CheckAD(request);
            LoadAD(request);

            Debug.Log("Check:" + check);

            // For unsupported types the callback is never invoked.
            if (check == null)
            {
                return;
            }
            else

            if (!check.isReady)
            {
                // CheckRewardAD always reports isLoading false, so this second load request is
                // always issued.
                if (!check.isLoading)
                {
                    LoadAD(request);
                }
                callback?.Invoke(PlayADResultType.failure);
                return;
            }


            switch (request.adType)
            {
                case ADType.Reward:
                    //更新广告加载器等待广告播放结束的回调
                    PlayRewardAD(request.channel, callback);

                    break;
                case ADType.Interstitial:
                    break;
                case ADType.Video:
                    break;
                case ADType.Banner:
                    break;
                case ADType.Native:
                    break;
                case ADType.Splash:
                    break;
            }

        }

        /*********Reward Ad***********/

        List<string> rewardADs = new List<string> { "YOUR_TOPON_REWARD_PLACEMENT_ID" };

        [Serializable]
        public class ToponAD
        {
            public ADType adType;
            public string key;
        }

        public void LoadReward(int channel)
        {
            // GetCiycleIndex maps the channel onto rewardADs, so out-of-range channels still pick
            // an entry.
            string adUnitID = rewardADs[rewardADs.GetCiycleIndex(channel)];

            Dictionary<string, string> localMap = new Dictionary<string, string>();
            localMap.Add("UserId", "test_user_id");
            localMap.Add("UserExtraData", "test_user_extra_data");

            //When the 'localExtra' parameter is required to load ad, please pass the map object as a parameter to 'loadVideoAd'
            //当需要传入'localExtra'参数加载广告时，请将map传入该接口中
            /**********重要*****************/
            ATRewardedVideo.Instance.loadVideoAd(adUnitID, localMap);

            Debug.Log("load topon reward ad "+ adUnitID );
        }


        public void PlayRewardAD(int channel, UnityAction<PlayADResultType> callback = null)
        {

            var rewardID = rewardADs[rewardADs.GetCiycleIndex(channel)];
            // The volume is captured before the ad and restored when the result arrives.
            float localVlolume = AudioListener.volume;
            // The appended handler runs after the caller's callback and reloads the placement and
            // restores the volume.
            callback += (PlayADResultType ctx) =>
            {
                Debug.Log("播放完毕 重新加载 : " + rewardID);
                LoadReward(channel);
                AudioListener.volume = localVlolume;
            };


            if (ATRewardedVideo.Instance.hasAdReady(rewardID))
            {
                try
                {
                    Debug.Log("开始播放广告 : " + rewardID);
                    // Update stores one pending callback per placement. A second play of the same
                    // placement before it resolves takes over its slot.
                    atCallbackListener.playAdCallbacks.Update(rewardID, callback);
                    ATRewardedVideo.Instance.showAd(rewardID);

                }
                catch (Exception)
                {
                    // The caller gets failure, a reload is queued, and the exception is then
                    // rethrown.
                    callback.Invoke(PlayADResultType.failure);
                    Debug.Log("广告缓存失效 重新加载: " + rewardID);
                    LoadReward(channel);

                    throw;
                }


            }
            else
            {
                callback.Invoke(PlayADResultType.failure);
                Debug.Log("广告没有准备好 重新加载: " + rewardID);
                LoadReward(channel);
            }

        }


        public ADCheckResult CheckRewardAD(int channel)
        {

            var rewardID = rewardADs[rewardADs.GetCiycleIndex(channel)];


            // isLoading is never reported as true, because load progress is not tracked.
            return new ADCheckResult() { isReady = ATRewardedVideo.Instance.hasAdReady(rewardID), isLoading = false };
        }



        [Serializable]
        class ATCallbackListener : ATRewardedVideoListener
        {
            /// <summary>
            /// Pending callbacks keyed by placement ID. Each fires at most once because it is
            /// removed after invocation.
            /// </summary>
            public Dictionary<string, UnityAction<PlayADResultType>> playAdCallbacks = new Dictionary<string, UnityAction<PlayADResultType>>();

            void InvokePlayADCallback(string key, PlayADResultType resultType)
            {
                if (playAdCallbacks.ContainsKey(key))
                {
                    playAdCallbacks[key].Invoke(resultType);
                    // Removal after invoke means only the first result of a play is reported.
                    playAdCallbacks.Remove(key);
                }
            }
            /** Called when RewardedVideo ad done loading. Must use the 'hasAdReady' api to check ad ready status before invoking the 'ATRewardedVideo.Instance.showAd' api to show ad.
             * 广告加载成功回调，展示广告前请先调用‘hasAdReady’查询该placement的广告状态为ready方可调用‘ATRewardedVideo.Instance.showAd’方法展示广告。
            * @param placementId - id of the ad placement. 广告的位置标识
            * */
            public void onRewardedVideoAdLoaded(string placementId)
            {
                Debug.Log("cb广告加载成功:" + placementId);
            }

            /** Called if there is an error while trying to load RewardedVideo ad.
             * 广告加载失败回调
            * @param placementId - id of the ad placement. 广告的位置标识
            * @param code - error code. 错误码
            * @param message - error message. 失败原因
            * */
            public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
            {
                Debug.Log("cb广告加载失败:code:" + code + "--message:" + message);
            }

            /** Called when RewardedVideo ad is displayed
             * 广告播放开始回调，是广告开始播放的标志
            * @param placementId - id of the ad placement. 广告的位置标识
            **/
            public void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo)
            {
                Debug.Log("cb广告开始播放:" + placementId);
            }

            /** Called when RewardedVideo ad playback ends
             * 广告播放结束回调，视频广告不一定在可关闭时就代表完成，某些情况下未看完关闭也会触发该回调，需要看完视频关闭时获取奖励发放才需要用onR回调监听
            * @param placementId - id of the ad placement. 广告的位置标识
            **/
            public void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo)
            {
                Debug.Log("cb广告播放结束:" + placementId);
            }

            /** Called if there is an error while trying to play RewardedVideo ad.
             * 广告播放失败回调
            * @param placementId - id of the ad placement. 广告的位置标识
            * @param code - error code. 错误码
            * @param message - error message. 失败原因
            **/
            public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
            {

                InvokePlayADCallback(placementId, PlayADResultType.failure);

                Debug.Log("cb广告播放失败:" + code + "---message:" + message);
            }

            /** Called when the reward of the RewardedVideo ad is granted.
            * @param placementId - id of the ad placement. 广告的位置标识
            * @param callbackInfo - publisher's custom ID. It will be null if you have not passed a custom ID. 自定义信息.当用户没有自定义设置的情况下该参数为空
        *          @param callbackInfo.getPublisherCustomData()
            **/
            public void onReward(string placementId, ATCallbackInfo callbackInfo)
            {
                Debug.Log("cb广告奖励");
            }

            /** Called when RewardedVideo ad plays is clicked
             * @param placementId - id of the ad placement. 广告的位置标识
             **/
            public void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo)
            {

                // A click leaves the play open: its close reports the result.
                Debug.Log("cb广告被点击");

            }
            /** Called when RewardedVideo ad is closed.
              * @param isReward - whether the reward is valid. Only reward is valid,your app can give a reward to user. 是否可以发放奖励，为true的情况下可以为用户发放奖
             * @param placementId - id of the ad placement. 广告的位置标识
             * @param callbackInfo - publisher's custom ID. It will be null if you have not passed a custom ID. 自定义信息.当用户没有自定义设置的情况下该参数为空
            *          @param callbackInfo.getPublisherCustomData()
             *          @param callbackInfo.getCustomRuleKey()
             **/
            public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo)
            {
                // A close without reward reports failure, so the volume restore and the reload run
                // for it too.
                if (isReward)
                {
                    InvokePlayADCallback(placementId, PlayADResultType.successed);
                }
                else
                {
                    InvokePlayADCallback(placementId, PlayADResultType.failure);
                }

                Debug.Log("广告关闭:isReward:" + isReward);
            }
        }








        class GetLocationListener : ATGetUserLocationListener
        {
            public void didGetUserLocation(int location)
            {
                //we recommend get this callback first then call 'loadRewardedVideo' api or 'loadInterstitial' api to load ad.
                Debug.Log("Developer callback didGetUserLocation(): " + location);
                // The consent dialog is shown only to EU users whose GDPR level is still unknown.
                if (location == ATSDKAPI.kATUserLocationInEU)
                {
                    if (ATSDKAPI.getGDPRLevel() == ATSDKAPI.UNKNOWN)
                    {
                        ATSDKAPI.showGDPRAuth();
                    }
                }
            }
        }



        class ATNativeCallbackListener : ATNativeAdListener
        {

            /** Called when Native ad load completed，you can call 'ATNativeADView' api or 'preparePlayerWithMuteState' api for the next step.
             * 信息流加载成功回调
             * @param placementId - id of the ad placement. 广告的位置标识
             * */
            public void onAdLoaded(string placementId)
            {
                Debug.Log("Developer onAdLoaded------:" + placementId);
            }

            /** Called when Native ad load Fail,you can extract the failure reason from your error description.
             * 信息流加载失败回调
             * @param placementId - id of the ad placement. 广告的位置标识
             * @param code - error code. 错误码
             * @param message - error message. 失败原因
            * */
            public void onAdLoadFail(string placementId, string code, string message)
            {
                Debug.Log("Developer onAdLoadFail------:" + placementId + "--code:" + code + "--msg:" + message);
            }

            /** Called when native ad is displayed.
             * 信息流广告曝光的回调
             * @param placementId - id of the ad placement. 广告的位置标识
             * @param callbackInfo - publisher's custom ID. CustomRule info, please reference link https://docs.toponad.com/#/en-us/android/jiezhi_doc/ad_dispatch/place?id=customrule. It will be null if you have not passed a custom ID. 自定义的其他信息，请参考文档 https://docs.toponad.com/#/zh-cn/android/jiezhi_doc/ad_dispatch/pos?id=customrule 。当用户没有自定义设置的情况下该参数为空
             *          @param callbackInfo.getPublisherCustomData()
             *          @param callbackInfo.getCustomRuleKey()
             * */
            public void onAdImpressed(string placementId, ATCallbackInfo callbackInfo)
            {
                Debug.Log("Developer onAdImpressed------:" + placementId);
            }

            /** Called when native ad is clicked
             * 信息流广告点击的回调
             * @param placementId - id of the ad placement. 广告的位置标识
             * @param callbackInfo - publisher's custom ID. It will be null if you have not passed a custom ID. 自定义信息.当用户没有自定义设置的情况下该参数为空
             *          @param callbackInfo.getPublisherCustomData()
             * */
            public void onAdClicked(string placementId, ATCallbackInfo callbackInfo)
            {
                Debug.Log("Developer onAdClicked------:" + placementId);
            }

            /** Called When the video begins playing.
             * 信息流广告播放开始触发的回调
             * @param placementId - id of the ad placement. 广告的位置标识
             * */
            public void onAdVideoStart(string placementId)
            {
                Debug.Log("Developer onAdVideoStart------:" + placementId);
            }

            /** Called When the video ends playing.
             * 信息流广告播放结束触发的回调
             * @param placementId - id of the ad placement. 广告的位置标识
             * */
            public void onAdVideoEnd(string placementId)
            {
                Debug.Log("Developer onAdVideoEnd------:" + placementId);
            }

            /** Called when the video progress..
             * 信息流广告播放进度的回调
             * @param placementId - id of the ad placement. 广告的位置标识
             * @param progress - video progress. 播放进度.
             * */
            public void onAdVideoProgress(string placementId, int progress)
            {
                Debug.Log("Developer onAdVideoProgress------:" + placementId);
            }

            /** Called when ad close button is clicked.
             * 信息流广告关闭按钮点击的回调
             * @param placementId - id of the ad placement. 广告的位置标识
             * @param callbackInfo - publisher's custom ID. It will be null if you have not passed a custom ID. 自定义信息.当用户没有自定义设置的情况下该参数为空
             *          @param callbackInfo.getPublisherCustomData()
             * */
            public void onAdCloseButtonClicked(string placementId, ATCallbackInfo callbackInfo)
            {
                Debug.Log("Developer onAdCloseButtonClicked------:" + placementId);
            }
        }
    }
}
