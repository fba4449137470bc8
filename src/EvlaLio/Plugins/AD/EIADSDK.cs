/*
 * Static holder of a handler list with InitSDK and a LoadAD that switches on the requested ad
 * type, but InitSDK and every branch of the switch have empty bodies, so neither does any work.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.Plugins.AD
{
    public static class EIADSDK
    {
     
        //广告单元ID
        const string topon_rewardvideo_id_0 = "";
     
        public static List<ADHandler> handlers; 
        public static void InitSDK()
        {


        }

  

        public static void LoadAD(ADRequest request)
        {

            switch (request.adType)
            {
                case ADType.Reward:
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
    }
}
