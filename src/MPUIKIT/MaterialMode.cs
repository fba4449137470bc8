/*
 * Declares enums for material sharing, shading style and gradient kind.
 */
using System;
using UnityEngine;
namespace MPUIKIT
{
    public enum MaterialMode { Dynamic, Shared }

    public enum ShadingType { SOLID, GRADIENT_LINEAR, GRADIENT_RADIAL }
    [Serializable]
    public enum GradientType { Linear, Corner, Radial };
}
