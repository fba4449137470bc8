/*
 * Test hooks for the network clock: one starts a fetch without a callback, a property formats the
 * last fetched time, and test returns the difference between two fixed times.
 */
using EvlaLio.Plugins;
using System;
using UnityEngine;

namespace EvlaLio.Plugins
{
    public class EITimeTest : MonoBehaviour
    {
        /// <summary>
        /// Shows the default DateTime until a fetch succeeds.
        /// </summary>
        public string str_networkTime {
            get {
                return EITime.networkTime.ToString("G");
            }
        }
        public void GetNewworkTime()
        {
            EITime.GetNetworkTime();
        }
        public string test()
        {
            // The second time is 26 hours before the first, so the result is negative and reads
            // -1.02:00:00.
            DateTime localTime = new DateTime(2021, 10, 13, 10, 0, 1);
            DateTime mJTime = new DateTime(2021, 10, 12, 8, 0, 1);
            TimeSpan timeSpan = mJTime - localTime;
            return timeSpan.ToString();
        }

        #region IEISavable
        public bool isInitialized
        {
            get;
            private set;
        }

        /// <summary>
        /// Save, Load and Apply are empty, so Init only sets the flag.
        /// </summary>
        public void Init()
        {
            isInitialized = true;
            Load();
            Apply();
        }
        public void Save()
        {

        }
        public void Load()
        {

        }
        public void Apply()
        {

        }
        #endregion
    }
}
