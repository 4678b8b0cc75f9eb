/*
 * Animates falling snow that can pile up from row 0. Each SnowflakeClass holds a fractional
 * position and a sway offset. RegenSnowflakes rebuilds the whole list when the count or type
 * changes. Render moves every flake, respawns the ones that land or pass row 0, draws them with
 * DrawFlake, and then paints the pile from DepthList. DepthList holds one pile height per column
 * and persists between frames; ResetState clears it and forces a rebuild only for a new effect.
 * Parameters round-trip by position through Parms2String and String2Parms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ZenriVel.PixelEditor.Effects
{
    internal sealed class EffectSnowflakes:JalneVia 
    {
        private class SnowflakeClass
        {
            /// <summary>
            /// Positions are doubles so that small per-frame steps accumulate; x and y round them
            /// to pixels.
            /// </summary>
            public double dx, dy, delta_angle;
            public int flaketype;
            public int x { get { return Convert.ToInt32(dx); } }
            public int y { get { return Convert.ToInt32(dy); } }
            public SnowflakeClass(int newX, int newY, int newType, int sign)
            {
                dx = newX;
                dy = newY;
                flaketype = newType;
                // sign is +1 or -1, giving a sway of ±0.6 radians that Render adds to the drift
                // angle.
                delta_angle = sign * 0.6;
            }
        }

        /// <summary>
        /// Pile height per column, counted up from row 0. Render resizes it to the buffer width.
        /// </summary>
        private int[] DepthList;
        private IntRange m_SnowflakeCount = new IntRange(1, 20, "Few", "Many");
        /// <summary>
        /// Values 0 to 4 pick a shape in DrawFlake; 5 makes RegenSnowflakes pick a random shape for
        /// each flake.
        /// </summary>
        private IntRange m_SnowflakeType = new IntRange(0, 5, "Small", "Big | Random");
        private IntRange m_Direction = new IntRange(-8, 8, "Left", "Right");
        private IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");
        private IntRange m_Accumulation = new IntRange(0, 100, "Shallow", "Deep");

        public IntRange e_SnowflakeCount => m_SnowflakeCount;

        public IntRange e_SnowflakeType => m_SnowflakeType;

        public IntRange e_Direction => m_Direction;

        public IntRange e_Speed => m_Speed;

        public IntRange e_Accumulation => m_Accumulation;

        public override string Parms2String()
        {
            return e_SnowflakeCount + parmsep + 
                e_SnowflakeType + parmsep + 
                e_Direction + parmsep + 
                e_Speed + parmsep + 
                e_Accumulation;
        }

        public override void String2Parms(string parmString)
        {
            ResetParms();
            string[] p = parmString.Split(parmsepch);
            if (p.Length > 0) e_SnowflakeCount.FromString(p[0]);
            if (p.Length > 1) e_SnowflakeType.FromString(p[1]);
            if (p.Length > 2) e_Direction.FromString(p[2]);
            if (p.Length > 3) e_Speed.FromString(p[3]);
            if (p.Length > 4) e_Accumulation.FromString(p[4]);
        }

        public override void ImportParms(string programNameVersion, Dictionary<string,string> dicParms)
        {
            string tmp;
            int i;
            switch (programNameVersion)
            {
                case ImportXlights3:
                    // Accumulation is zeroed even when no key is present.
                    e_Accumulation.SetLockedValue(0);
                    if (dicParms.TryGetValue("SLIDER_Snowflakes_Count", out tmp))
                        e_SnowflakeCount.SetLockedValue(tmp);
                    if (dicParms.TryGetValue("SLIDER_Snowflakes_Type", out tmp))
                    {
                        i = Convert.ToInt32(tmp);
                        // An incoming 0 selects random shapes (5); other values shift down by one,
                        // so 3 becomes shape 2.
                        e_SnowflakeType.SetLockedValue((i == 0) ? 5 : i - 1);
                    }
                    if (dicParms.TryGetValue("SLIDER_Speed", out tmp))
                        e_Speed.SetLockedValue(Convert.ToInt32(tmp) *5 /2);
                    // Only the key's presence matters: its value is ignored and the direction is
                    // set to -8.
                    if (dicParms.TryGetValue("SLIDER_Snowstorm_Count", out tmp))
                        e_Direction.SetLockedValue(-8);
                    break;
            }
        }

        public override void ResetParms()
        {
            e_SnowflakeCount.SetLockedValue(5);
            e_SnowflakeType.SetLockedValue(0);
            e_Direction.SetLockedValue(0);
            e_Speed.SetLockedValue(12);
            e_Accumulation.SetLockedValue(0);
        }

        public override void ResetState(bool newEffect)
        {
            if (newEffect)
            {
                // -1 differs from every 0 to 5 type value, so the next Render rebuilds the flake
                // list.
                LastSnowflakeType = -1;
                if (DepthList != null)
                    Array.Clear(DepthList,0,DepthList.Length);
            }
        }

        private int LastSnowflakeCount = -1;
        private int LastSnowflakeType = -1;
        private List<SnowflakeClass> FlakeList = new List<SnowflakeClass>();

        public override void Render()
        {
            int h = buffer.height;
            int w = buffer.width;

            int snowflake_count = e_SnowflakeCount.GetValue(buffer.TimeRatio);
            int snowflake_type = e_SnowflakeType.GetValue(buffer.TimeRatio);
            int snowflake_direction = e_Direction.GetValue(buffer.TimeRatio);
            int snowflake_speed = e_Speed.GetValue(buffer.TimeRatio);
            // Maximum pile height in rows: with h = 32 and the value at half its Maximum, it is
            // 16.
            int accumulateMax = h * e_Accumulation.GetValue(buffer.TimeRatio) / e_Accumulation.Maximum;

            // build flake list
            if (DepthList == null || DepthList.Length != w)
                DepthList = new int[w];

            // A width change reallocates DepthList just above, which drops the existing pile. The
            // flakes are rebuilt when the list is empty or when the count or type differs from the
            // last build.
            if (FlakeList.Count == 0 || snowflake_count != LastSnowflakeCount || snowflake_type != LastSnowflakeType)
                RegenSnowflakes(snowflake_count, snowflake_type);

            // The whole frame is repainted, so flakes and pile are drawn again on every call.
            buffer.Clear();

            // Each direction step is pi/20: 8 gives about 1.26 radians of drift, and 0 falls
            // straight.
            double angle = Math.PI * snowflake_direction / 20;  
            // Respawned flakes start at row h and then one row apart, so flakes reset in the same
            // frame don't share a height.
            double NewDY = h;
            int accumulateWidth = Math.Min(DepthList.Length, w);

            for (var f = 0; f < FlakeList.Count; f++)
            {
                // The sway shrinks as speed rises and is zero at speedMax.
                double local_angle = angle + FlakeList[f].delta_angle * (speedMax - snowflake_speed) / speedMax;
                FlakeList[f].dx += snowflake_speed / 20.0 * 2.0 * Math.Sin(local_angle);
                // cos + 1 lies in 0 to 2, so dy never grows. At speed 12 and angle 0 a flake drops
                // 0.6 × 2 = 1.2 rows per frame.
                FlakeList[f].dy -= snowflake_speed / 20.0 * (Math.Cos(local_angle) + 1);

                // Wraps dx into 0..w. A dx equal to w rounds to column w, which the nx <
                // DepthList.Length test below excludes.
                while (FlakeList[f].dx < 0)
                    FlakeList[f].dx += w;

                while (FlakeList[f].dx > w)
                    FlakeList[f].dx -= w;

                int nx = FlakeList[f].x;
                int ny = FlakeList[f].y;

                // A flake at or under its column's pile height has landed. Rounding to row 0 over
                // an empty column counts too, since 0 <= 0.
                if (nx < DepthList.Length && ny <= DepthList[nx])
                {
                    // The landing goes to the lowest column within two of nx, so piles spread
                    // instead of spiking; a tie with nx keeps nx.
                    int lo = Math.Max(0, nx - 2);
                    int hi = Math.Min(accumulateWidth - 1, nx + 2);
                    int lowest = nx;
                    for (var i = lo; i <= hi; i++)
                        if (DepthList[i] < DepthList[lowest])
                            lowest = i;

                    if (DepthList[lowest] < accumulateMax)
                        DepthList[lowest]++;

                    // A landed flake restarts at a random column just past row h - 1.
                    FlakeList[f].dx = random.Next(w);
                    FlakeList[f].dy = NewDY;
                    NewDY++;
                }
                else if (FlakeList[f].dy < 0)
                {
                    // Flakes that passed row 0 without landing, such as those in column w, restart
                    // the same way.
                    FlakeList[f].dx = random.Next(w);
                    FlakeList[f].dy = NewDY;
                    NewDY++;
                }
                // Drawing comes after any restart, so a reset flake appears at its new position.
                DrawFlake(FlakeList[f]);
            }

            Color color0 = buffer.GetColor(0);
            for (var x = 0; x < accumulateWidth; x++)
            {
                // Clamping here lowers existing piles when accumulation is turned down.
                DepthList[x] = Math.Min(DepthList[x], accumulateMax);
                // The pile is painted after the flakes, so it covers any flake inside it.
                for (var y = 0; y < DepthList[x]; y++)
                    buffer.SetColor(x, y, color0);
            }
        }

        private void DrawFlake(SnowflakeClass flake)
        {
            Color color0 = buffer.GetColor(0);
            Color color1 = buffer.GetColor(1);

            // Only shapes 0 to 4 are drawn; any other type draws nothing.
            switch (flake.flaketype)
            {
                case 0: // small 1-pixel flake
                    buffer.CheckThenSetColor(flake.x, flake.y, color0);
                    break;

                case 1: // medium plus shaped flake of 5 pixels
                    buffer.CheckThenSetColor(flake.x, flake.y, color1);
                    buffer.CheckThenSetColor(flake.x - 1, flake.y, color0);
                    buffer.CheckThenSetColor(flake.x + 1, flake.y, color0);
                    buffer.CheckThenSetColor(flake.x, flake.y - 1, color0);
                    buffer.CheckThenSetColor(flake.x, flake.y + 1, color0);
                    break;

                case 2: // mixed flake of 3 pixels
                    buffer.CheckThenSetColor(flake.x, flake.y, color1);
                    // The bar direction is picked again each frame, so this shape flickers between
                    // horizontal and vertical.
                    if (random.Next(2) == 0)
                    {
                        buffer.CheckThenSetColor(flake.x - 1, flake.y, color0);
                        buffer.CheckThenSetColor(flake.x + 1, flake.y, color0);
                    }
                    else
                    {
                        buffer.CheckThenSetColor(flake.x, flake.y - 1, color0);
                        buffer.CheckThenSetColor(flake.x, flake.y + 1, color0);
                    }
                    break;

                case 3: // bigger plus shaped flake of 9 pixels
                    buffer.CheckThenSetColor(flake.x, flake.y, color1);
                    for (int i = 1; i <= 2; i++)
                    {
                        buffer.CheckThenSetColor(flake.x - i, flake.y, color0);
                        buffer.CheckThenSetColor(flake.x + i, flake.y, color0);
                        buffer.CheckThenSetColor(flake.x, flake.y - i, color0);
                        buffer.CheckThenSetColor(flake.x, flake.y + i, color0);
                    }
                    break;

                case 4: // big plus shaped flake with small plus connectors of 13 pixels
                    buffer.CheckThenSetColor(flake.x, flake.y, color1);

                    // first the medium plus
                    buffer.CheckThenSetColor(flake.x - 1, flake.y, color0);
                    buffer.CheckThenSetColor(flake.x + 1, flake.y, color0);
                    buffer.CheckThenSetColor(flake.x, flake.y - 1, color0);
                    buffer.CheckThenSetColor(flake.x, flake.y + 1, color0);

                    // now the plus shaped connector pixels
                    buffer.CheckThenSetColor(flake.x - 1, flake.y + 2, color0);
                    buffer.CheckThenSetColor(flake.x + 1, flake.y + 2, color0);
                    buffer.CheckThenSetColor(flake.x - 1, flake.y - 2, color0);
                    buffer.CheckThenSetColor(flake.x + 1, flake.y - 2, color0);

                    buffer.CheckThenSetColor(flake.x + 2, flake.y - 1, color0);
                    buffer.CheckThenSetColor(flake.x + 2, flake.y + 1, color0);
                    buffer.CheckThenSetColor(flake.x - 2, flake.y - 1, color0);
                    buffer.CheckThenSetColor(flake.x - 2, flake.y + 1, color0);
                    break;
            }
        }

        private void RegenSnowflakes(int snowflakeCount, int snowflakeType)
        {
            LastSnowflakeCount = snowflakeCount;
            LastSnowflakeType = snowflakeType;
            int h = buffer.height;
            int w = buffer.width;

            FlakeList.Clear();

            // The count scales with area: 5 on a 50 by 32 buffer gives 5*1600/600 = 13 flakes,
            // with at least 2.
            int numFlakes = Math.Max(snowflakeCount * w * h / 600, 2);

            int sign = 1;
            for (int i = 0; i < numFlakes; i++)
            {
                int type = (snowflakeType < 5) ? snowflakeType : random.Next(5);
                
                FlakeList.Add(new SnowflakeClass(random.Next(w), random.Next(h), type, sign));
                // Alternating the sign splits the flakes evenly between the two sway directions.
                sign *= -1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The list is released only on explicit disposal; disposal then continues in the
                // base class.
                FlakeList.Clear();
                FlakeList = null;
            }

            base.Dispose(disposing);
        }
    }
}
