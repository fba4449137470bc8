// Stand-in of the TopOn ad SDK (AnyThinkAds.Api): no ads are fetched; loads answer on the next frame, a shown ad plays to a rewarded close.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public class ATCallbackInfo { }

    public interface ATGetUserLocationListener
    {
        void didGetUserLocation(int location);
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdLoadFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
    }

    public interface ATNativeAdListener
    {
        void onAdLoaded(string placementId);
        void onAdLoadFail(string placementId, string code, string message);
        void onAdImpressed(string placementId, ATCallbackInfo callbackInfo);
        void onAdClicked(string placementId, ATCallbackInfo callbackInfo);
        void onAdVideoStart(string placementId);
        void onAdVideoEnd(string placementId);
        void onAdVideoProgress(string placementId, int progress);
        void onAdCloseButtonClicked(string placementId, ATCallbackInfo callbackInfo);
    }

    public static class ATSDKAPI
    {
        public const int kATUserLocationInEU = 1;
        const int kATUserLocationOutOfEU = 2;
        public const int UNKNOWN = 2;
        const int PERSONALIZED = 0;

        public static void setSubChannel(string subChannel) => Debug.Log("ATSDKAPI.setSubChannel " + subChannel);
        public static void setLogDebug(bool on) => Debug.Log("ATSDKAPI.setLogDebug " + on);
        public static void initSDK(string appId, string appKey) => Debug.Log("ATSDKAPI.initSDK " + appId);
        /// <summary>
        /// Answers at once, inside the call, and always with out of the EU; the SDK answers later
        /// with the location it looks up.
        /// </summary>
        public static void getUserLocation(ATGetUserLocationListener listener) => listener?.didGetUserLocation(kATUserLocationOutOfEU);
        /// <summary>
        /// Always the personalized level here; the SDK returns the level currently in force.
        /// </summary>
        public static int getGDPRLevel() => PERSONALIZED;
        /// <summary>
        /// Only logs; the SDK shows a consent dialog.
        /// </summary>
        public static void showGDPRAuth() => Debug.Log("ATSDKAPI.showGDPRAuth");
    }

    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();

        // Tests set this to make every load answer onRewardedVideoAdLoadFail.
        public static bool FailLoads;
        // As in the SDK, the last listener set hears the callbacks.
        ATRewardedVideoListener listener;
        readonly HashSet<string> ready = new HashSet<string>();
        List<Action> pending = new List<Action>();

        ATRewardedVideo()
        {
            Player.Tick += _ => { var run = pending; pending = new List<Action>(); foreach (var a in run) a(); };
            Player.Resetting += () => { pending.Clear(); ready.Clear(); listener = null; FailLoads = false; };
        }

        public void setListener(ATRewardedVideoListener listener) => this.listener = listener;

        public void loadVideoAd(string placementId, Dictionary<string, string> extra) => pending.Add(() =>
        {
            if (FailLoads) { ready.Remove(placementId); listener?.onRewardedVideoAdLoadFail(placementId, "-1", "stand-in: load failed"); return; }
            ready.Add(placementId);
            listener?.onRewardedVideoAdLoaded(placementId);
        });

        public bool hasAdReady(string placementId) => ready.Contains(placementId);

        // Plays on the next frame: start, end, reward, rewarded close.
        public void showAd(string placementId)
        {
            if (!ready.Remove(placementId)) { pending.Add(() => listener?.onRewardedVideoAdPlayFail(placementId, "-2", "stand-in: no ad ready")); return; }
            Debug.Log("ATRewardedVideo.showAd " + placementId);
            pending.Add(() =>
            {
                var info = new ATCallbackInfo();
                listener?.onRewardedVideoAdPlayStart(placementId, info);
                listener?.onRewardedVideoAdPlayEnd(placementId, info);
                listener?.onReward(placementId, info);
                listener?.onRewardedVideoAdPlayClosed(placementId, true, info);
            });
        }
    }
}
