/*
 * Provides an integer counter clamped to a range and driven by increment and decrement buttons. It
 * shows its value as invariant-culture text and raises ValueChanged on each real change. The popup
 * dialog class next to it has no members.
 */
namespace Game
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Globalization;

    public class IntegerCounter : MonoBehaviour
    {
        [SerializeField]
        private Text m_Text;
        [SerializeField]
        private int m_Min;
        [SerializeField]
        private int m_Max;

        public event Action<IntegerCounter> ValueChanged;

        private int _value;

        public int Value
        {
            get { return this._value; }
            // Clamps into the range before comparing, so a step past either end does nothing. For
            // example, with a range of 1 to 5 at 5, an increment yields 5 again, and neither the
            // text nor the event changes.
            set
            {
                int clampedValue = Mathf.Clamp(value, m_Min, m_Max);
                if(_value == clampedValue)
                {
                    return;
                }

                this._value = clampedValue;
                m_Text.text = _value.ToString(CultureInfo.InvariantCulture);

                if(ValueChanged != null)
                {
                    ValueChanged(this);
                }
            }
        }

        void Awake()
        {
            Clear();
        }

        public void Clear()
        {
            this.Value = m_Min;
        }

        //
        // User Interface
        //
        public void IncrementClicked()
        {
            this.Value++;
        }

        public void DecrementClicked()
        {
            this.Value--;
        }

        /// <summary>
        /// The bounds are set before Value, so the starting amount is clamped to the new range; for
        /// example, Initialize(0, 3, 10) gives 3.
        /// </summary>
        public void Initialize(int minValue, int maxValue, int startingAmount)
        {
            this.m_Min = minValue;
            this.m_Max = maxValue;
            this.Value = startingAmount;

            // Writes the clamped Value, since the setter skips the text when the value is
            // unchanged.
            m_Text.text = _value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class InventoryCountPopupDialog : MonoBehaviour
    {

    }

}
