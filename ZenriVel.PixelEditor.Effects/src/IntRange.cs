/*
 * Holds a clamped integer parameter that is either one locked value or a start and end pair, which
 * GetValue interpolates by a time ratio. Values come from SetLockedValue, FromString or a
 * StartStopSlider. ToString writes the same text form that FromString reads, and the labels are
 * kept to name the slider's ends.
 */
namespace ZenriVel.PixelEditor.Effects
{
    using System;

    public class IntRange
    {
        private readonly int minValue;
        private readonly int maxValue;
        private int m_startValue;
        private int m_endValue;
        private readonly string m_StartLabel;
        private readonly string m_EndLabel;
        /// <summary>
        /// While true only the start value counts; setting it to true copies start into end.
        /// </summary>
        private bool m_StartEndLocked = true;

        /// <summary>
        /// Start and end both begin at the minimum, locked.
        /// </summary>
        public IntRange(int MinValue, int MaxValue, string LabelStart = "", string LabelEnd = "")
        {
            this.minValue = MinValue;
            this.maxValue = MaxValue;
            this.m_startValue = MinValue;
            this.m_endValue = MinValue;
            this.m_StartLabel = LabelStart;
            this.m_EndLabel = LabelEnd;
        }

        public int Minimum { get { return this.minValue; } }
        public int Maximum { get { return this.maxValue; } }
        public int StartValue { get { return this.m_startValue; } }
        public int EndValue { get { return this.m_endValue; } }
        public string StartLabel { get { return this.m_StartLabel; } }
        public string EndLabel { get { return this.m_EndLabel; } }
        public bool StartEndLocked
        {
            get { return m_StartEndLocked; }
            set
            {
                m_StartEndLocked = value;
                if (m_StartEndLocked)
                {
                    m_endValue = m_startValue;
                }
            }
        }

        public void SetLockedValue(string newValue)
        {
            SetLockedValue(Convert.ToInt32(newValue));
        }
        public void SetLockedValue(int newValue)
        {
            this.m_startValue = ClampedValue(newValue);
            this.StartEndLocked = true;
        }

        /// <summary>
        /// A ratio above 1 is capped to 1. E.g. start 10, end 20 and ratio 0.34 give
        /// 10+(int)(3.4+0.5) = 13.
        /// </summary>
        public int GetValue(double ratio)
        {
            if (ratio > 1) { ratio = 1d; }
            return m_StartEndLocked ?
                m_startValue : m_startValue + (int)(ratio * (m_endValue - m_startValue) + .5);
        }

        private int ClampedValue(int newValue)
        {
            return Math.Max(this.minValue, Math.Min(this.maxValue, newValue));
        }

        /// <summary>
        /// The lock state is applied first, so the slider's own end value then overwrites whatever
        /// the setter copied. Values read from the slider are stored without clamping.
        /// </summary>
        public void Update(StartStopSlider slider)
        {
            this.StartEndLocked = slider.StartEndLocked;
            slider.GetValues(out m_startValue, out m_endValue);
        }

        /// <summary>
        /// Null or empty input leaves the range as it is. "R20R80" unlocks the range and sets start
        /// 20 and end 80, each clamped, while a plain number sets a single locked value. An R form
        /// without exactly two parts is ignored, and a non-numeric part throws from
        /// Convert.ToInt32.
        /// </summary>
        public void FromString(string stringValue)
        {
            if (!string.IsNullOrEmpty(stringValue))
            {
                if (stringValue.StartsWith("R"))
                {
                    String[] range = stringValue.Substring(1).Split(new char[] { 'R' });
                    if (range.Length == 2)
                    {
                        this.StartEndLocked = false;
                        this.m_startValue = ClampedValue(Convert.ToInt32(range[0]));
                        this.m_endValue = ClampedValue(Convert.ToInt32(range[1]));
                    }
                }
                else
                {
                    SetLockedValue(Convert.ToInt32(stringValue));
                }
            }
        }

        public override string ToString()
        {
            return StartEndLocked ? m_startValue.ToString() : "R" + m_startValue.ToString() + "R" + m_endValue.ToString();
        }
    }
}
