/*
 * Shows a toast through the Android bridge and catches any exception it throws, so a failing
 * bridge leaves no toast and no error.
 */
using EvlaLio.Plugins.Android;
using System;
using UnityEngine;

namespace EvlaLio.Plugins.Toast
{
    public static class SystemToast
    {
        public static void ShowToast(string message)
        {
            try
            {
                EIAndroidSDK.ShowToast(message);
            }
            catch (Exception)
            {


            }


        }


    }

}
