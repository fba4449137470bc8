/*
 * Defines a contract for components that hold shared and render materials, raise a
 * settings-changed event, and read settings from or write them into a material.
 */
using System;
using UnityEngine;

namespace MPUIKIT
{
    public interface IMPUIComponent
    {
        Material SharedMat { get; set; }
        bool ShouldModifySharedMat { get; set; }
        RectTransform RectTransform { get; set; }
        void Init(Material sharedMat, Material renderMat, RectTransform rectTransform);
        event EventHandler OnComponentSettingsChanged;
        void OnValidate();
        void InitValuesFromMaterial(ref Material material);
        /// <summary>
        /// The ref parameter lets an implementation hand back a different Material instance.
        /// </summary>
        void ModifyMaterial(ref Material material, params object[] otherProperties);
    }
}
