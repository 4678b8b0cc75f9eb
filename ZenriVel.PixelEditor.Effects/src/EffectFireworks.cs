/*
 * Simulates fireworks. On each frame, Render moves every live particle, drops expired ones, may
 * start new explosions in the middle half of the buffer, and then clears the buffer and redraws
 * the particles. Rate, particle count, velocity and fade are IntRange settings read each frame
 * against buffer.TimeRatio, while pattern and rate change are plain enums. Settings round-trip
 * through Parms2String and String2Parms as six positional fields. The particle list and the
 * firstTime flag persist between frames until ResetState clears them.
 */
using System;
using System.Collections.Generic;

namespace ZenriVel.PixelEditor.Effects
{
    internal sealed class EffectFireworks : JalneVia
    {
        /// <summary>
        /// In continuous mode this is the percent chance per frame of one explosion. In
        /// all_at_beginning mode it scales the size of the one-off burst by buffer area.
        /// </summary>
        private IntRange m_Explosion_Rate = new IntRange(1, 95, "Slow", "Rapid");                       // 1-95 slow/fast
        public IntRange e_Explosion_Rate { get { return m_Explosion_Rate; } }
        public enum FireworksRateChange
        {
            continuous, all_at_beginning
        }
        public FireworksRateChange e_Rate_Change { get; set; }
        private IntRange m_Particles_in_Explosion = new IntRange(1, 100, "Few", "Many"); // 1-100 few/many
        public IntRange e_Particles_in_Explosion { get { return m_Particles_in_Explosion; } }
        private IntRange m_Particle_Velocity = new IntRange(1, 10, "Slow", "Fast");          // 1-10 slow/fast
        public IntRange e_Particle_Velocity { get { return m_Particle_Velocity; } }
        private IntRange m_Particle_Fade = new IntRange(1, 100, "Quick", "Slow");               // 1-100 quick/slow
        public IntRange e_Particle_Fade { get { return m_Particle_Fade; } }
        public enum FireworksPattern
        {
            normal, cross
        };
        public FireworksPattern e_Explosion_Pattern{set; get;}

        /// <summary>
        /// String2Parms reads these fields back by position: rate, particles, velocity, fade,
        /// pattern, rate change.
        /// </summary>
        public override String Parms2String()
        {
            return
                e_Explosion_Rate.ToString() + parmsep +
                e_Particles_in_Explosion.ToString() + parmsep +
                e_Particle_Velocity.ToString() + parmsep +
                e_Particle_Fade.ToString() + parmsep +
                e_Explosion_Pattern.ToString() + parmsep +
                e_Rate_Change.ToString();
        }

        public override void String2Parms(String parmString)
        {
            // Resetting first means missing trailing fields, and enum fields that fail to parse,
            // keep their defaults instead of stale values.
            ResetParms();
            String[] splitParms = parmString.Split(parmsepch);
            if (splitParms.Length > 0)
            {
                e_Explosion_Rate.FromString(splitParms[0]);
            }
            if (splitParms.Length > 1)
            {
                e_Particles_in_Explosion.FromString(splitParms[1]);
            }
            if (splitParms.Length > 2)
            {
                e_Particle_Velocity.FromString(splitParms[2]);
            }
            if (splitParms.Length > 3)
            {
                e_Particle_Fade.FromString(splitParms[3]);
            }
            FireworksPattern tryPattern;
            if (splitParms.Length > 4 && Enum.TryParse(splitParms[4], out tryPattern))
            {
                e_Explosion_Pattern = tryPattern;
            }
            FireworksRateChange tryChange;
            if (splitParms.Length > 5 && Enum.TryParse(splitParms[5], out tryChange))
            {
                e_Rate_Change = tryChange;
            }
        }

        public override void ImportParms(String programNameVersion, Dictionary<String, String> dicParms)
        {
            String newparm;
            // Only ImportXlights3 is recognised, and pattern and rate change are never imported.
            switch (programNameVersion)
            {
                case ImportXlights3:
                    // SLIDER_Fireworks_Number_Explosions -> e_Explosion_Rate
                    if (dicParms.TryGetValue("SLIDER_Fireworks_Number_Explosions", out newparm))
                    {
                        // The imported count is quartered and floored at 1, so 100 becomes 25 and
                        // anything below 8 becomes 1. Convert.ToInt32 throws on text that is not
                        // an integer.
                        this.e_Explosion_Rate.SetLockedValue(Math.Max(1,Convert.ToInt32(newparm)/4)); // 100 to 25
                    }
                    // SLIDER_Fireworks_Count -> e_Particles_in_Explosion
                    if (dicParms.TryGetValue("SLIDER_Fireworks_Count", out newparm))
                    {
                        this.e_Particles_in_Explosion.SetLockedValue(newparm);
                    }
                    // SLIDER_Fireworks_Velocity -> e_Particle_Velocity
                    if (dicParms.TryGetValue("SLIDER_Fireworks_Velocity", out newparm))
                    {
                        this.e_Particle_Velocity.SetLockedValue(newparm);
                    }
                    // SLIDER_Fireworks_Fade -> e_Particle_Fade
                    if (dicParms.TryGetValue("SLIDER_Fireworks_Fade", out newparm))
                    {
                        this.e_Particle_Fade.SetLockedValue(newparm);
                    }
                    break;
            }

        }

        public override void ResetParms()
        {
            e_Explosion_Rate.SetLockedValue(10);
            e_Particles_in_Explosion.SetLockedValue(50);
            e_Particle_Velocity.SetLockedValue(2);
            e_Particle_Fade.SetLockedValue(30);
            e_Explosion_Pattern = FireworksPattern.normal;
            e_Rate_Change = FireworksRateChange.continuous;
        }

        /// <summary>
        /// Shared by Render, ResetState and Dispose. firstTime gates the one-off burst in
        /// all_at_beginning mode.
        /// </summary>
        private List<FireworkFlake> flakeList = new List<FireworkFlake>();
        private Boolean firstTime = true;

        /// <summary>
        /// One particle: a position and a per-frame step in buffer cells, an age counter stepped by
        /// 20, and a colour whose value fades down from 1.0.
        /// </summary>
        private class FireworkFlake
        {
            private double x;
            private double y;
            private double dx;
            private double dy;
            private double fadeRate;
            private Boolean applyGravity;
            public int cycles;
            public HSVValue hsv;
            public FireworkFlake(int xStart, int yStart, double velocity, HSVValue hsvColor, int fadeSetting,FireworksPattern pattern)
            {
                x = xStart;
                y = yStart;
                // Render only gives a 0 start when that dimension is 0 or 1 cells. The particle
                // then moves straight along one axis at the signed velocity, with no gravity. If
                // both starts are 0, this test wins and the particle moves horizontally.
                if (yStart == 0)
                {
                    dx = velocity;
                    dy = 0;
                    applyGravity = false;
                }
                else if (xStart == 0)
                {
                    dx = 0;
                    dy = velocity;
                    applyGravity = false;
                }
                else
                {
                    double angle;
                    switch (pattern)
                    {
                        case FireworksPattern.cross:
                            // random.Next(4) yields 0 to 3, so cross particles move only along the
                            // four axis directions.
                            angle = Math.PI * random.Next(4) / 2;
                            break;
                        default:
                            angle = Math.PI * 2 * random.NextDouble();
                            break;
                    }
                    // Speed is a random fraction of velocity, so the particles fill the burst
                    // instead of forming one ring.
                    double myvelocity = velocity*random.NextDouble();
                    dx = myvelocity * Math.Cos(angle);
                    dy = myvelocity * Math.Sin(angle);
                    applyGravity = true;
                }
                cycles = 0;
                hsv = hsvColor;
                hsv.value = 1.0;
                // A fade setting of 30 lowers the value by 1/30 per update, so the particle
                // expires after about 30 frames.
                fadeRate = 1.0 / fadeSetting;
            }
            public void UpdatePosition()
            {
                x += dx;
                y += dy;
                if (applyGravity)
                {
                    // Gravity uses the age before this frame's increment, so the drop grows with
                    // the square of age. At cycles 1000, reached after 50 updates, y falls an
                    // extra 0.1 per frame.
                    y -= ((cycles*cycles) / 10000000.0);
                }
                cycles += 20;
                hsv.value -= fadeRate;
            }
            public Boolean HasExpired()
            {
                // Age 10000 is reached after 500 updates. Only the low edges are tested, so
                // particles past the far edges stay in the list and are still drawn through
                // CheckThenSetHSV.
                return (cycles >= 10000 || y < 0 || x < 0 || hsv.value < 0);
            }
            public int GetX()
            {
                return Convert.ToInt32(x);
            }
            public int GetY()
            {
                return Convert.ToInt32(y);
            }
        }

        public override void ResetState(bool newEffect)
        {
            // In all_at_beginning mode every reset clears the particles and re-arms the burst. In
            // continuous mode only a new effect does.
            if (newEffect || e_Rate_Change == FireworksRateChange.all_at_beginning)
            {
                flakeList.Clear();
                firstTime = true;
            }
        }
        public override void Render()
        {
            int height = buffer.height;
            int width = buffer.width;
            int ColorCount = buffer.ColorCount;

            // move the flakes

            foreach (var item in flakeList)
            {
                // Moving before spawning means new particles first appear at their start point.
                item.UpdatePosition();
            }

            flakeList.RemoveAll(item => item.HasExpired());

            // add new explosions
            int thisExplosionRate = e_Explosion_Rate.GetValue(buffer.TimeRatio);

            int explosionsCount = 0;
            switch (e_Rate_Change)
            {
                case FireworksRateChange.all_at_beginning:
                    if (firstTime)
                    {
                        // A 32x32 buffer at rate 10 gives 10240/1024 = 10 explosions. If this
                        // rounds to 0 on a small buffer, firstTime stays true and the burst is
                        // retried every frame.
                        explosionsCount = (width * height * thisExplosionRate) / 1024;
                    }
                    break;
                case FireworksRateChange.continuous:
                    // At the minimum rate of 1, no explosion ever starts.
                    if (thisExplosionRate > 1 && random.Next(100) < thisExplosionRate)
                    {
                        explosionsCount = 1;
                    }
                    break;
            }

            if (explosionsCount > 0)
            {

                // Width 20 gives starts from 5 to 14. Below 4 cells the start is width/2, which is
                // 0 for a one-cell buffer and leads to the branch below.
                int xStart = width >= 4 ? random.Next(width / 2) + width / 4 : width / 2;
                int yStart = height >= 4 ? random.Next(height / 2) + height / 4 : height / 2;

                HSVValue hsv = buffer.GetHSV(random.Next(ColorCount));
                int particleVelocity = e_Particle_Velocity.GetValue(buffer.TimeRatio);
                int particleFade = e_Particle_Fade.GetValue(buffer.TimeRatio);
                // For a one-cell buffer dimension, six axis-bound particles are made, three speeds
                // each way. For example, velocity 2 gives speeds 0, 1 and 2 by integer division.
                // explosionsCount is ignored in this branch.
                if (xStart == 0 || yStart == 0)
                {
                    for (int i = 1; i <= 3; i++)
                    {
                        int velocity = (particleVelocity * i) / 3;
                        flakeList.Add(new FireworkFlake(xStart, yStart, -velocity, hsv, particleFade, e_Explosion_Pattern));
                        flakeList.Add(new FireworkFlake(xStart, yStart, velocity, hsv, particleFade, e_Explosion_Pattern));
                    }

                }
                else
                {
                    // Particles per explosion scale with area, with a minimum of 2. For example,
                    // 32x32 at setting 50 gives 51200/2000 = 25.
                    int flakeConstant = Math.Max(2, (width * height * e_Particles_in_Explosion.GetValue(buffer.TimeRatio)) / 2000);
                    for (int fireworkCount = 0; fireworkCount < explosionsCount; fireworkCount++)
                    {
                        for (int flakeCount = 0; flakeCount < flakeConstant; flakeCount++)
                        {
                            flakeList.Add(new FireworkFlake(xStart, yStart, particleVelocity, hsv, particleFade, e_Explosion_Pattern));
                        }
                        // Each further explosion in the same frame gets its own centre and colour.
                        xStart = width >= 4 ? random.Next(width / 2) + width / 4 : width / 2;
                        yStart = height >= 4 ? random.Next(height / 2) + height / 4 : height / 2;
                        hsv = buffer.GetHSV(random.Next(ColorCount));
                    }
                }
                // This is cleared only after something has spawned.
                firstTime = false;
            }
            // display the points
            buffer.Clear();
            foreach (var item in flakeList)
            {
                buffer.CheckThenSetHSV(item.GetX(), item.GetY(), item.hsv);
            }

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                flakeList.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
