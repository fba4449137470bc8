/*
 * Enumerates shapes to draw; None, value 0, is the default.
 */
using UnityEngine;

namespace MPUIKIT
{
    public enum DrawShape { None, Circle, Triangle, Rectangle, Pentagon, Hexagon, NStarPolygon }
}
