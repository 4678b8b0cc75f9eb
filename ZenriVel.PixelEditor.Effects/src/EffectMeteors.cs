/*
 * Draws meteors as a pixel effect. Each Render call spawns new meteors at random along one edge or
 * at the centre, draws every live meteor with a fading tail, moves it, and drops those that have
 * left the buffer. Render chooses one of five drawing methods from e_Meteors_Effect. The
 * straight-line directions share the meteors list, the radial ones share meteorsRadial, and both
 * lists persist between frames. Speed is accumulated in state and turned into whole-pixel steps
 * (mspeed) before any drawing method runs. Parameters round-trip through Parms2String and
 * String2Parms, and ImportParms maps an external key/value set onto them.
 */
namespace ZenriVel.PixelEditor.Effects
{
    using System;
    using System.Collections.Generic;

    internal sealed class EffectMeteors : JalneVia
    {
        #region Effect Specific Startup
        public enum MeteorsColorScheme
        {
           rainbow,
           range,
           palette
        }

        public MeteorsColorScheme e_Color_Scheme { get; set; }
        IntRange m_Meteor_Count = new IntRange(1, 100, "Few", "Many");
        public IntRange e_Meteor_Count { get { return m_Meteor_Count; } }
        IntRange m_Tail_Length = new IntRange(1, 100, "Short", "Long");
        public IntRange e_Tail_Length { get { return m_Tail_Length; } }
        public enum MeteorsType
        {
            down,
            up,
            left,
            right,
            implode,
            explode,
            icicles
        }

        public MeteorsType e_Meteors_Effect { get; set; }
        IntRange m_Swirl_Intensity = new IntRange(0, 20, "None", "Max");
        public IntRange e_Swirl_Intensity { get { return m_Swirl_Intensity; } }
        IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");
        public IntRange e_Speed { get { return m_Speed; } }

        /// <summary>
        /// Each spawn attempt succeeds with probability count/400. A count of 10 gives a 2.5%
        /// chance per attempt per frame, and the maximum count of 100 gives 25%.
        /// </summary>
        const int MaxCountProb = 400;
        #endregion

        public override string Parms2String()
        {
            // Fields are written in the order String2Parms reads them, and enum values use their
            // lowercase member names, which Enum.TryParse matches back exactly.
            return e_Color_Scheme.ToString() + parmsep +
                   e_Meteor_Count.ToString() + parmsep +
                   e_Tail_Length.ToString() + parmsep +
                   e_Meteors_Effect.ToString() + parmsep +
                   e_Swirl_Intensity.ToString() + parmsep +
                   e_Speed.ToString();
        }

        public override void String2Parms(string parmString)
        {
            // Resetting first means any field missing from a short string keeps its default rather
            // than a previous value.
            ResetParms();
            string[] pStr = parmString.Split(parmsepch);
            if (pStr.Length > 0)
            {
                MeteorsColorScheme outV;
                // On a failed parse TryParse leaves outV at the enum's default, so unknown text
                // becomes rainbow here and down below.
                Enum.TryParse(pStr[0], out outV);
                e_Color_Scheme = outV;
            }
            if (pStr.Length > 1) e_Meteor_Count.FromString(pStr[1]);
            if (pStr.Length > 2) e_Tail_Length.FromString(pStr[2]);
            if (pStr.Length > 3)
            {
                MeteorsType outV;
                Enum.TryParse(pStr[3], out outV);
                e_Meteors_Effect = outV;
            }
            if (pStr.Length > 4) e_Swirl_Intensity.FromString(pStr[4]);
            if (pStr.Length > 5) e_Speed.FromString(pStr[5]);
        }

        public override void ImportParms(string programNameVersion, Dictionary<string, string> dicParms)
        {
            string sValue;
            switch (programNameVersion)
            {
                // Both CHOICE keys are read with the indexer, so they must be present or
                // KeyNotFoundException is thrown. An unrecognised value leaves the current setting
                // unchanged.
                case ImportXlights3:
                    switch (dicParms["CHOICE_Meteors_Type"])
                    {
                        case "Rainbow":
                            e_Color_Scheme = MeteorsColorScheme.rainbow;
                            break;
                        case "Range":
                            e_Color_Scheme = MeteorsColorScheme.range;
                            break;
                        case "Palette":
                            e_Color_Scheme = MeteorsColorScheme.palette;
                            break;
                    }
                    switch (dicParms["CHOICE_Meteors_Effect"])
                    {
                        case "Down":
                            e_Meteors_Effect = MeteorsType.down;
                            break;
                        case "Up":
                            e_Meteors_Effect = MeteorsType.up;
                            break;
                        case "Left":
                            e_Meteors_Effect = MeteorsType.left;
                            break;
                        case "Right":
                            e_Meteors_Effect = MeteorsType.right;
                            break;
                        case "Implode":
                            e_Meteors_Effect = MeteorsType.implode;
                            break;
                        case "Explode":
                            e_Meteors_Effect = MeteorsType.explode;
                            break;
                        case "Icicles":
                            e_Meteors_Effect = MeteorsType.icicles;
                            break;
                    }
                    if (dicParms.TryGetValue("SLIDER_Meteors_Count", out sValue)) e_Meteor_Count.SetLockedValue(sValue);
                    if (dicParms.TryGetValue("SLIDER_Meteors_Length", out sValue)) e_Tail_Length.SetLockedValue(sValue);
                    if (dicParms.TryGetValue("SLIDER_Meteors_Swirl_Intensity", out sValue)) e_Swirl_Intensity.SetLockedValue(sValue);
                    // Imported speed is scaled by 5/2 in integer arithmetic, so a slider value of
                    // 10 becomes 25 and 3 becomes 7.
                    if (dicParms.TryGetValue("SLIDER_Speed", out sValue)) e_Speed.SetLockedValue(Convert.ToInt32(sValue)*5/2);
                    break;
            }
        }

        // Implementing this function allows the program to let the user know the best row to display this effect.
        public override int RecommendedThumbnailFrame { get { return 6; } }

        public override void ResetParms()
        {
            e_Color_Scheme = MeteorsColorScheme.rainbow;
            e_Meteor_Count.SetLockedValue(10);
            e_Tail_Length.SetLockedValue(25);
            e_Meteors_Effect = MeteorsType.down;
            e_Swirl_Intensity.SetLockedValue(0);
            e_Speed.SetLockedValue(12);
        }

        /// <summary>
        /// Only a new effect restarts the animation, and Render then sees state 0 and empties both
        /// meteor lists.
        /// </summary>
        public override void ResetState(bool newEffect) { if (newEffect) state = 0; }

        // a buffer, pre-filled with black, is provided for our use.
        public override void Render()
        {
            // Buffer size and the first two palette colours are cached in fields because the
            // drawing methods, the colour helpers and MeteorRadialClass all read them.
            BufferHt = buffer.height;
            BufferWi = buffer.width;
            hsv0 = buffer.GetHSV(0);
            hsv1 = buffer.GetHSV(1);
            colorcnt = buffer.ColorCount;
            buffer.Clear();
            if (state == 0)
            {
                meteors.Clear();
                meteorsRadial.Clear();
                lastState = 0;
                remainder = 0;
            }

            // state accumulates speed in tenths of a pixel, and diff adds the carried remainder so
            // fractional movement is not lost. With speed 12 from state 0, frames move 1, 1, 1, 1
            // then 2 pixels as the remainder goes 2, 4, 6, 8, 0.
            state += e_Speed.GetValue(buffer.TimeRatio);
            int diff = (int)(state - lastState) + remainder;
            lastState = state;
            mspeed = diff / 10;
            remainder = diff - mspeed * 10;

            switch (e_Meteors_Effect)
            {
                case MeteorsType.down:
                case MeteorsType.up:
                    RenderMeteorsVertical();
                    break;
                case MeteorsType.left:
                case MeteorsType.right:
                    RenderMeteorsHorizontal();
                    break;
                case MeteorsType.implode:
                    RenderMeteorsImplode();
                    break;
                case MeteorsType.explode:
                    RenderMeteorsExplode();
                    break;
                case MeteorsType.icicles:
                    RenderIcicleDrip();
                    break;
            }
        }

        /// <summary>
        /// This is called once per tail pixel, so in rainbow mode every tail pixel gets its own
        /// random hue, while the other schemes repeat the head colour.
        /// </summary>
        HSVValue GetTailColor(HSVValue headcolor)
        {
            switch (e_Color_Scheme)
            {
                case MeteorsColorScheme.rainbow:
                    return buffer.GetRandomHue();
                default:
                    return headcolor;
            }
        }

        /// <summary>
        /// range picks between the first two palette colours, rainbow picks a random hue, and
        /// palette picks a random entry among the buffer's colorcnt colours.
        /// </summary>
        HSVValue GetHeadColor()
        {
            switch (e_Color_Scheme)
            {
                case MeteorsColorScheme.range:
                    return buffer.GetColorInRange(hsv0, hsv1);
                case MeteorsColorScheme.rainbow:
                    return buffer.GetRandomHue();
                default:
                    return buffer.GetHSV(random.Next(colorcnt));
            }
        }

        private void RenderMeteorsVertical()
        {
            // Tail length scales with buffer height and is at least 1. A setting of 25 on a 50-row
            // buffer gives 25*50/130 = 9, plus 1 = 10 pixels.
            int TailLength = e_Tail_Length.GetValue(buffer.TimeRatio) * BufferHt / (BufferHt + 80) + 1;
            int numMeteors = e_Meteor_Count.GetValue(buffer.TimeRatio);
            double swirl = e_Swirl_Intensity.GetValue(buffer.TimeRatio);

            for (int i = 0; i < BufferWi; i++)
            {
                // There is one spawn try per column, and new meteors start at the top row.
                if (random.Next(MaxCountProb) < numMeteors)
                {
                    MeteorClass meteor = new MeteorClass();
                    meteor.x = i;
                    meteor.y = BufferHt - 1;
                    meteor.hsv = GetHeadColor();
                    meteors.Add(meteor);
                }
            }
            int x;
            int y;
            int offset;
            int cnt = 0;
            HSVValue hsv;
            foreach (MeteorClass m in meteors)
            {
                cnt++;
                // Tail pixels sit at m.y + i, behind the head as it moves, with brightness falling
                // linearly from full at the head to 1/TailLength at the far end.
                for (int i = 0; i < TailLength; i++)
                {
                    hsv = GetTailColor(m.hsv);
                    hsv.value = hsv.value * (1 - (double)i / TailLength);
                    // The angle depends only on the head row and the meteor's place in the list,
                    // so the whole meteor shifts sideways together. Swirl 20 on a 40-column buffer
                    // gives an amplitude of 20*40/80 = 10 columns. Because cnt is the list
                    // position, removals change the phase of later meteors.
                    double angle = m.y / 5.0 + cnt / 100.0;
                    offset = (int)(swirl * BufferWi / 80.0 * Math.Sin(angle));
                    x = m.x + offset;
                    y = m.y + i;
                    // up mirrors the finished row, so the same motion runs from the opposite edge.
                    if (e_Meteors_Effect == MeteorsType.up) y = BufferHt - 1 - y;
                    buffer.CheckThenSetHSV(x, y, hsv);
                }
                m.y -= mspeed;
            }
            // A meteor is dropped only once its tail end, m.y + TailLength, has passed below row
            // 0.
            meteors.RemoveAll(item => item.y + TailLength < 0);
        }

        private void RenderMeteorsHorizontal()
        {
            // This works like the vertical version with the axes swapped: meteors spawn in the
            // last column of each row and move toward x = 0, and right mirrors x.
            int TailLength = e_Tail_Length.GetValue(buffer.TimeRatio) * BufferWi / (BufferWi + 80) + 1;
            int numMeteors = e_Meteor_Count.GetValue(buffer.TimeRatio);
            double swirl = e_Swirl_Intensity.GetValue(buffer.TimeRatio);

            for (int i = 0; i < BufferHt; i++)
            {
                if (random.Next(MaxCountProb) < numMeteors)
                {
                    MeteorClass meteor = new MeteorClass();
                    meteor.x = BufferWi - 1;
                    meteor.y = i;
                    meteor.hsv = GetHeadColor();
                    meteors.Add(meteor);
                }
            }
            int x;
            int y;
            int offset;
            int cnt = 0;
            HSVValue hsv;
            foreach (MeteorClass m in meteors)
            {
                cnt++;
                for (int i = 0; i < TailLength; i++)
                {
                    hsv = GetTailColor(m.hsv);
                    hsv.value = hsv.value * (1 - (double)i / TailLength);
                    double angle = m.x / 5.0 + cnt / 100.0;
                    offset = (int)(swirl * BufferHt / 80.0 * Math.Sin(angle));
                    x = m.x + i;
                    y = m.y + offset;
                    if (e_Meteors_Effect == MeteorsType.right) x = BufferWi - 1 - x;
                    buffer.CheckThenSetHSV(x, y, hsv);
                }
                m.x -= mspeed;
            }
            meteors.RemoveAll(item => item.x + TailLength < 0);
        }

        private void RenderMeteorsImplode()
        {
            double halfdiag = buffer.DiagLen / 2;
            // Length scales with the half diagonal instead of one side, and Convert.ToInt32 rounds
            // halves to even.
            int TailLength = Convert.ToInt32(halfdiag * e_Tail_Length.GetValue(buffer.TimeRatio) / (halfdiag + 80) + 1);
            int numMeteors = e_Meteor_Count.GetValue(buffer.TimeRatio);
            // Radial swirl is an angle step in radians per frame, so a setting of 20 turns each
            // meteor by 0.2.
            double swirl = 0.01 * e_Swirl_Intensity.GetValue(buffer.TimeRatio);

            int x0 = BufferWi / 2;
            int y0 = BufferHt / 2;
            // Radial effects make BufferHt + BufferWi spawn tries per frame rather than one per
            // edge cell.
            int num = BufferHt + BufferWi;
            for (int i = 0; i < num; i++)
            {
                if (random.Next(MaxCountProb) < numMeteors)
                {
                    // A starting distance of halfdiag + TailLength puts the whole tail beyond the
                    // half diagonal, so meteors arrive from outside the buffer.
                    meteorsRadial.Add(new MeteorRadialClass(this, halfdiag + TailLength));
                }
            }
            int x;
            int y;
            double tailPos;
            double distance;
            HSVValue hsv;
            foreach (MeteorRadialClass m in meteorsRadial)
            {
                double cos = Math.Cos(m.angle);
                double sin = Math.Sin(m.angle);
                for (int i = 0; i < TailLength; i++)
                {
                    hsv = GetTailColor(m.hsv);
                    tailPos = i;
                    hsv.value = hsv.value * (1 - tailPos / TailLength);
                    distance = tailPos + m.distance;
                    // Points within one pixel of the centre are skipped, so the tail vanishes as
                    // it reaches the middle.
                    if (distance > 1)
                    {
                        x = (int)(x0 - cos * distance);
                        y = (int)(y0 - sin * distance);
                        buffer.CheckThenSetHSV(x, y, hsv);
                    }
                }
                m.distance -= mspeed;
                m.angle += swirl;
            }
            // Removal waits until the head has gone a full tail length past the centre, by which
            // time no tail pixel is drawn.
            meteorsRadial.RemoveAll(item => item.distance < -TailLength);
        }

        private void RenderMeteorsExplode()
        {
            double halfdiag = buffer.DiagLen / 2;
            int TailLength = Convert.ToInt32(halfdiag * e_Tail_Length.GetValue(buffer.TimeRatio) / (halfdiag + 80) + 1);
            int numMeteors = e_Meteor_Count.GetValue(buffer.TimeRatio);
            double swirl = 0.01 * e_Swirl_Intensity.GetValue(buffer.TimeRatio);

            int x0 = BufferWi / 2;
            int y0 = BufferHt / 2;
            int num = BufferHt + BufferWi;
            for (int i = 0; i < num; i++)
            {
                if (random.Next(MaxCountProb) < numMeteors)
                {
                    meteorsRadial.Add(new MeteorRadialClass(this, 0));
                }
            }
            int x;
            int y;
            double tailPos;
            double distance;
            HSVValue hsv;
            foreach (MeteorRadialClass m in meteorsRadial)
            {
                double cos = Math.Cos(m.angle);
                double sin = Math.Sin(m.angle);
                for (int i = 0; i < TailLength; i++)
                {
                    // m.cnt starts at 1 and grows each frame, so a new meteor shows one pixel and
                    // its tail lengthens by one per frame until it reaches TailLength.
                    if (i < m.cnt)
                    {
                        hsv = GetTailColor(m.hsv);
                        tailPos = i;
                        // Brightness rises outward: pixel 0, nearest the centre, has value 0 and
                        // the outer end is nearly full, the reverse of the implode tail.
                        hsv.value = hsv.value * (tailPos / TailLength);
                        distance = tailPos + m.distance;
                        x = (int)(x0 + cos * distance);
                        y = (int)(y0 + sin * distance);
                        buffer.CheckThenSetHSV(x, y, hsv);
                    }
                }
                m.distance += mspeed;
                m.angle += swirl;
                m.cnt++;

            }
            // A meteor is dropped once its inner tail end is farther than half diagonal plus tail
            // length from the centre.
            meteorsRadial.RemoveAll(item => item.distance > halfdiag + TailLength);
        }

        class MeteorRadialClass
        {
            public double angle;
            public double distance;
            public HSVValue hsv;
            public int cnt = 1;

            /// <summary>
            /// A one-row buffer allows only angles 0 or π, and a one-column buffer only -π/2 or
            /// π/2, so meteors on a line stay on it.
            /// </summary>
            public MeteorRadialClass(EffectMeteors m, double newDistance)
            {
                distance = newDistance;
                hsv = m.GetHeadColor();
                if (m.BufferHt == 1) angle = random.Next(2) * Math.PI;
                else if (m.BufferWi == 1) angle = random.Next(2) * Math.PI - Math.PI / 2.0;
                else angle = random.NextDouble() * 2.0 * Math.PI;
            }
        }

        class MeteorClass
        {
            public int x;
            public int y;
            public HSVValue hsv;
            /// <summary>
            /// Only the icicle effect sets this: it is the lowest row the drop is drawn on.
            /// </summary>
            public int h;
        }

        List<MeteorClass> meteors = new List<MeteorClass>();
        List<MeteorRadialClass> meteorsRadial = new List<MeteorRadialClass>();
        /// <summary>
        /// This is the value of state at the previous frame, used to measure how far it advanced.
        /// </summary>
        private long lastState;
        /// <summary>
        /// Leftover tenths of movement are carried to the next frame, and stay in 0 to 9 while
        /// speed is non-negative.
        /// </summary>
        private int remainder;
        /// <summary>
        /// The number of whole pixels every meteor moves this frame.
        /// </summary>
        private int mspeed;
        private int BufferHt;
        private int BufferWi;
        private int colorcnt;
        private HSVValue hsv0;
        private HSVValue hsv1;
        private int state;

        private void RenderIcicleDrip()
        {
            int TailLength = e_Tail_Length.GetValue(buffer.TimeRatio) * BufferHt / (BufferHt + 80) + 1;
            int numMeteors = e_Meteor_Count.GetValue(buffer.TimeRatio);
            double swirl = e_Swirl_Intensity.GetValue(buffer.TimeRatio);

            for (int i = 0; i < BufferWi; i++)
            {
                if (random.Next(MaxCountProb) < numMeteors)
                {
                    MeteorClass meteor = new MeteorClass();
                    meteor.x = i;
                    meteor.y = BufferHt - 1;
                    // h falls between 0 and (2*BufferHt - 1)/3. With 30 rows, Next(60)/3 gives 0
                    // to 19.
                    meteor.h = random.Next(2 * BufferHt) / 3;
                    meteor.hsv = GetHeadColor();
                    meteors.Add(meteor);
                }
            }
            int x;
            int y;
            int offset;
            int cnt = 0;
            HSVValue hsv;
            foreach (MeteorClass m in meteors)
            {
                cnt++;
                for (int i = 0; i < TailLength; i++)
                {
                    // Going down, y + i <= h holds only at row h itself. So once the head sinks
                    // past h, that row takes the meteor colour and the rest of the tail is grey at
                    // value 0.4, while the head pixel keeps its colour while it is above h.
                    if (i == 0 || i <= m.h - m.y)
                    {
                        hsv = m.hsv;
                    }
                    else
                    {
                        hsv.value = 0.4;
                        hsv.hue = hsv.saturation = 0;
                    }

                    double angle = m.y / 5.0 + cnt / 100.0;
                    offset = (int)(swirl * BufferWi / 80.0 * Math.Sin(angle));
                    x = m.x + offset;
                    y = m.y + i;
                    // up mirrors with BufferHt - y, one row further than the vertical effect, and
                    // the y >= m.h test below is applied to the mirrored row.
                    if (e_Meteors_Effect == MeteorsType.up) y = BufferHt - y;
                    // Rows below h are never drawn, so each drop ends at its own h.
                    if (y >= m.h) buffer.CheckThenSetHSV(x, y, hsv);
                }
                m.y -= mspeed;
            }
            // A meteor is kept until its head is h rows below zero.
            meteors.RemoveAll(item => item.y < -item.h);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the lists releases the meteor objects before the base class disposes.
                meteors.Clear();
                meteorsRadial.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
