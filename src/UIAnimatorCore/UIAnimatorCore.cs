/*
 * Serializable settings for UI animation steps. ActionMatrixData records whether an action is
 * enabled, its AnimSetupType and its delay. The two AnimStepVariableFloat subclasses only preset
 * inherited fields through their constructors. Offsetting enabled selects VariableType.From and
 * otherwise Single, unless a start type is passed in. The single-value constructors call
 * Initialise with the start value and record the target count. AnimStepVariablePositiveFloat also
 * clamps values written through its SetValue and SetValues overrides to zero or above.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace UIAnimatorCore {
    [Serializable] 
    public class ActionMatrixData {
        public ActionMatrixData() {}
        /// <summary>
        /// The argument replaces the field's default of true.
        /// </summary>
        public ActionMatrixData(bool a_enabledByDefault) { m_enabled = a_enabledByDefault; }

        [SerializeField] private bool m_enabled = true;
        [SerializeField] private AnimSetupType m_animType;
        [SerializeField] private float m_delay;

        public bool IsEnabled { get => m_enabled; set => m_enabled = value; }
        public AnimSetupType AnimType { get => m_animType; set => m_animType = value; }
        public float Delay { get => m_delay; set => m_delay = value; }
    }

    [Serializable]
    public class AnimStepVariableFloatRange : AnimStepVariableFloat {
        /// <summary>
        /// Bounds of the range, stored unchanged by every constructor here.
        /// </summary>
        [SerializeField] private float m_minValue;
        [SerializeField] private float m_maxValue;
        
        // --- Constructors
        public AnimStepVariableFloatRange(float a_minValue, float a_maxValue) {
            m_minValue = a_minValue;
            m_maxValue = a_maxValue;
            m_offsettingEnabled = false;
            m_type = VariableType.Single;
        }

        // From/To
        public AnimStepVariableFloatRange(float a_minValue, float a_maxValue, bool a_offsettingEnabled) {
            m_minValue = a_minValue;
            m_maxValue = a_maxValue;
            m_offsettingEnabled = a_offsettingEnabled;
            // For example, (0, 1, true) gives a From variable and (0, 1, false) gives Single.
            m_type = m_offsettingEnabled ? VariableType.From : VariableType.Single;
        }

        // From/To override
        public AnimStepVariableFloatRange(float a_minValue,
                                     float a_maxValue,
                                     VariableType a_startType,
                                     bool a_offsettingEnabled) {
            m_minValue = a_minValue;
            m_maxValue = a_maxValue;
            m_type = a_startType;
            m_offsettingEnabled = a_offsettingEnabled;
        }

        // Single Value
        public AnimStepVariableFloatRange(float a_minValue, float a_maxValue, float a_startValue, int a_numTargets = 1) {
            m_minValue = a_minValue;
            m_maxValue = a_maxValue;
            // m_type and m_numTargets are assigned after Initialise, so the values set here are
            // the ones left in place.
            Initialise(a_startValue);
            m_offsettingEnabled = false;
            m_type = VariableType.Single;
            m_numTargets = a_numTargets;
        }
    }

    [Serializable]
    public class AnimStepVariablePositiveFloat : AnimStepVariableFloat {
        // --- Constructors
        public AnimStepVariablePositiveFloat() {
            m_offsettingEnabled = false;
            m_type = VariableType.Single;
        }

        // From/To
        public AnimStepVariablePositiveFloat(bool a_offsettingEnabled) {
            m_offsettingEnabled = a_offsettingEnabled;
            m_type = m_offsettingEnabled ? VariableType.From : VariableType.Single;
        }

        // From/To override
        public AnimStepVariablePositiveFloat(VariableType a_startType, bool a_offsettingEnabled) {
            m_type = a_startType;
            m_offsettingEnabled = a_offsettingEnabled;
        }

        // Single Value
        public AnimStepVariablePositiveFloat(float a_startValue, int a_numTargets = 1) {
            Initialise(a_startValue);
            m_offsettingEnabled = false;
            m_type = VariableType.Single;
            m_numTargets = a_numTargets;
        }

        /// <summary>
        /// Negative input becomes 0. For example, -2.5 stores 0 and 3 stores 3. Only m_from is
        /// written.
        /// </summary>
        public override void SetValue(float a_value) {
            m_from = Mathf.Max(a_value, 0f);
        }

        /// <summary>
        /// Each end is clamped on its own, so (-1, 4) stores from 0 and to 4.
        /// </summary>
        public override void SetValues(float a_fromValue, float a_toValue) {
            m_from = Mathf.Max(a_fromValue, 0f);
            m_to   = Mathf.Max(a_toValue, 0f);
        }
    }
}
