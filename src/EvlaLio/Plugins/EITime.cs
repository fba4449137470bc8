using EvlaLio.Plugins;
using Newtonsoft.Json;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace EvlaLio.Plugins
{
    /// <summary>
    /// Holds the last time fetched from the server; it stays at default(DateTime) until a fetch
    /// succeeds.
    /// </summary>
    public static class EITime
    {
        public static DateTime networkTime;

        public static string networkTime_String
        {
            get
            {
                return networkTime.ToString("G");
            }

        }
        public static DateTime localTime
        {
            get
            {
                return DateTime.Now;
            }
        }



        public static string url = "http://game-config.example/app.php/user/get2048Conf";
        /// <summary>
        /// Async void: callers cannot await it and learn the result only through callBack, called
        /// with true on success or false on error.
        /// </summary>
        public static async void GetNetworkTime(UnityEngine.Events.UnityAction<bool> callBack = null)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                await request.SendWebRequest();
                if (string.IsNullOrEmpty(request.error))
                {
                    try
                    {
                        dynamic json = request.downloadHandler.text.DeserializeObject<object>();
                        // Expects the JSON response to contain data.TIMESTAMP.time_long in Unix
                        // milliseconds; another shape or value counts as a failed fetch.
                        string timme = json["data"]["TIMESTAMP"]["time_long"];
                        // Adds the milliseconds to the UTC epoch, then converts with the local
                        // offset of that moment, so networkTime is directly comparable with
                        // DateTime.Now.
                        networkTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(Convert.ToDouble(timme)).ToLocalTime();
                    }
                    catch (Exception)
                    {
                        callBack?.Invoke(false);
                        return;
                    }

                    callBack?.Invoke(true);
                }
                else
                {
                    callBack?.Invoke(false);
                }
            }
        }
    }
}
