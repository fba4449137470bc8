using UnityEngine;

namespace EvlaLio.Plugins.UIEngine
{
    /// <summary>
    /// Places the mover between two reference transforms by the value.
    /// </summary>
    public class FloatTransformSwitcher : FloatSwitcher
    {
        public Transform mover;
        public Transform pos_0;
        public Transform pos_1;

        public override void DOSwitch(float value)
        {
            if (!mover || !pos_0 || !pos_1)
            {
                return;
            }
            _value = value;
            // Linear interpolation; value 0.25 gives a point a quarter of the way from pos_0 to
            // pos_1. Rotation (each angle the short way round) and scale use the same factor.
            mover.transform.position = pos_0.position + value * (pos_1.position - pos_0.position);
            mover.transform.eulerAngles = pos_0.eulerAngles + value * new Vector3(
                Mathf.DeltaAngle(pos_0.eulerAngles.x, pos_1.eulerAngles.x),
                Mathf.DeltaAngle(pos_0.eulerAngles.y, pos_1.eulerAngles.y),
                Mathf.DeltaAngle(pos_0.eulerAngles.z, pos_1.eulerAngles.z));
            mover.transform.localScale = pos_0.localScale + value * (pos_1.localScale - pos_0.localScale);
        }
    }
}
