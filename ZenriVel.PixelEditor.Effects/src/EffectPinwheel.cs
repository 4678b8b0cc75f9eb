/*
 * Draws a rotating pinwheel of curved, filled arms spread evenly around a movable center.
 * Parms2String and String2Parms save and restore the parameters by position, and ImportParms maps
 * another program's named values onto the same ranges. Render reads each range at buffer.TimeRatio
 * and draws the arms into a temporary bitmap through DrawArm and calcPoint. It then loads that
 * bitmap into buffer and advances the shared angle field, so the next frame is turned further.
 * ResetState zeroes angle only for a new effect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ZenriVel.PixelEditor.Effects
{
    internal sealed class EffectPinwheel:JalneVia 
    {
        public enum PinwheelColorMode
        {
            color_per_arm,
            inner_and_outer
        }

        private IntRange m_Number_of_Arms = new IntRange(1, 10, "1", "10");
        private IntRange m_Arm_Width = new IntRange(1, 10, "Thin", "Fat");
        private IntRange m_Arm_Length = new IntRange(1, 200, "Short", "Long");
        private IntRange m_Arm_Bend = new IntRange(-10, 10, "CW", "CCW");
        private IntRange m_Speed = new IntRange(0, speedMax, "Slow", "Fast");
        private IntRange m_Left_Right = new IntRange(-50, 50, "Left", "Right");
        private IntRange m_Top_Bottom = new IntRange(-50, 50, "Top", "Bottom");

        public IntRange e_Number_of_Arms => m_Number_of_Arms;

        public IntRange e_Arm_Width => m_Arm_Width;

        public IntRange e_Arm_Length => m_Arm_Length;

        public IntRange e_Arm_Bend => m_Arm_Bend;

        public PinwheelColorMode e_Color_Mode {get;set;}

        public bool e_CCW {get;set;}

        public IntRange e_Speed => m_Speed;

        public IntRange e_Left_Right => m_Left_Right;

        public IntRange e_Top_Bottom => m_Top_Bottom;

        public override string Parms2String()
        {
            // Fields are written as arms, width, bend, color mode, direction, speed, length,
            // left-right, top-bottom, which is not the declaration order; String2Parms reads them
            // by position, so change both together.
            return e_Number_of_Arms + parmsep + 
                e_Arm_Width + parmsep + 
                e_Arm_Bend + parmsep + 
                e_Color_Mode + parmsep + 
                e_CCW + parmsep + 
                e_Speed + parmsep + 
                e_Arm_Length + parmsep + 
                e_Left_Right + parmsep + 
                e_Top_Bottom;
        }

        public override void String2Parms(string parmString)
        {
            // Defaults are restored first, so a string with fewer fields leaves the trailing ones
            // at their defaults.
            ResetParms();
            string[] p = parmString.Split(parmsepch);
            if (p.Length > 0) e_Number_of_Arms.FromString(p[0]);
            if (p.Length > 1) e_Arm_Width.FromString(p[1]);
            if (p.Length > 2) e_Arm_Bend.FromString(p[2]);
            // Text that is not a PinwheelColorMode name leaves v at its default, so the mode falls
            // back to color_per_arm.
            if (p.Length > 3) { Enum.TryParse(p[3], out PinwheelColorMode v); e_Color_Mode = v; }
            if (p.Length > 4) e_CCW = Convert.ToBoolean(p[4]);
            if (p.Length > 5) e_Speed.FromString(p[5]);
            if (p.Length > 6) e_Arm_Length.FromString(p[6]);
            if (p.Length > 7) e_Left_Right.FromString(p[7]);
            if (p.Length > 8) e_Top_Bottom.FromString(p[8]);
        }

        public override void ImportParms(string programNameVersion,
        Dictionary<string,string> dicParms)
        {
            string tmp;
            // Only ImportXlights3 is mapped; any other name changes nothing, and absent keys keep
            // their current values.
            switch (programNameVersion)
            {
                case ImportXlights3:
                    if (dicParms.TryGetValue("SLIDER_Pinwheel_Arms", out tmp))
                        e_Number_of_Arms.SetLockedValue(tmp);
                    if (dicParms.TryGetValue("SLIDER_Pinwheel_Thickness", out tmp))
                        e_Arm_Width.SetLockedValue(Convert.ToInt32(tmp)/11 + 1);
                    if (dicParms.TryGetValue("SLIDER_Pinwheel_Twist", out tmp))
                        e_Arm_Bend.SetLockedValue(Convert.ToInt32(tmp) / 36);
                    if (dicParms.TryGetValue("CHECKBOX_Pinwheel_Rotation", out tmp))
                        e_CCW = tmp != "0";
                    if (dicParms.TryGetValue("SLIDER_Speed", out tmp))
                        e_Speed.SetLockedValue(Convert.ToInt32(tmp) * 5 / 2);
                    break;
            }
        }

        public override void ResetParms()
        {
            e_Number_of_Arms.SetLockedValue(3);
            e_Arm_Width.SetLockedValue(1);
            e_Arm_Length.SetLockedValue(100);
            e_Arm_Bend.SetLockedValue(0);
            e_Color_Mode = PinwheelColorMode.color_per_arm;
            e_CCW = false;
            e_Speed.SetLockedValue(12);
            e_Left_Right.SetLockedValue(0);
            e_Top_Bottom.SetLockedValue(0);                        
        }

        public override void ResetState(bool newEffect)
        {
            // When the same effect continues, angle is kept, so the rotation resumes where it
            // stopped.
            if (newEffect) 
            {
                angle = 0;
            }
        }
		
        private double angle;

        /// <summary>
        /// Converts polar to pixel coordinates, and Convert.ToInt32 rounds halves to even. Because
        /// Y grows downward in System.Drawing, a growing angle turns clockwise on screen.
        /// </summary>
        private Point calcPoint(Point center, double radius, double angle)
        {
            return new Point(
                Convert.ToInt32(center.X + radius * Math.Cos(angle)),
                Convert.ToInt32(center.Y + radius * Math.Sin(angle)));
        }

        private void DrawArm(Graphics g, Point center, double radius, double angle, double armWidth, double bend, int armNumber)
        {
            // The control points are the center, a half-radius point turned by the bend, the tip
            // on the arm angle, and a second half-radius point turned armWidth further back.
            // FillClosedCurve runs a smooth curve through them, so bend curves the blade and
            // armWidth widens it.
            List<Point> points = new List<Point>
            {
                center,
                calcPoint(center, radius / 2, angle + bend),
                calcPoint(center, radius, angle),
                calcPoint(center, radius / 2, angle + bend - armWidth)
            };

            switch (e_Color_Mode)
            {
                case PinwheelColorMode.color_per_arm:
                    // The modulus cycles the palette over the arms: with 5 arms and 3 colors, the
                    // arms get colors 0, 1, 2, 0, 1.
                    using (Brush brush = new SolidBrush(buffer.GetColor(armNumber % buffer.ColorCount)))
                        g.FillClosedCurve(brush, points.ToArray());
                    break;

                case PinwheelColorMode.inner_and_outer:
                    // Shades the arm from color 0 at the center to color 1 at the tip.
                    using (System.Drawing.Drawing2D.LinearGradientBrush brush = 
                        new System.Drawing.Drawing2D.LinearGradientBrush(
                        center, points[2], buffer.GetColor(0), buffer.GetColor(1)))
                        g.FillClosedCurve(brush, points.ToArray());
                    break;
            }
        }

        public override void Render()
        {
            int h = buffer.height;
            int w = buffer.width;

            // The bitmap below needs a positive width and height.
            if (h == 0 || w == 0)
                return;

            int arm_length = e_Arm_Length.GetValue(buffer.TimeRatio);
            int arm_width = e_Arm_Width.GetValue(buffer.TimeRatio);
            int arm_bend = e_Arm_Bend.GetValue(buffer.TimeRatio);
            int arm_count = e_Number_of_Arms.GetValue(buffer.TimeRatio);
            int left_right = e_Left_Right.GetValue(buffer.TimeRatio);
            int top_bottom = e_Top_Bottom.GetValue(buffer.TimeRatio);

            using (Bitmap bm = new Bitmap(w, h))
            {
                using (Graphics graph = Graphics.FromImage(bm))
                {
                    // Length 100 of 200 gives half the diagonal, which is enough to reach the
                    // corners from the middle.
                    double radius = buffer.DiagLen*arm_length / 200.0;
                    // One step is pi/32, about 0.098 radians, so width 10 spans about 0.98
                    // radians.
                    double arm_width_radians = Math.PI / 32 * arm_width;
                    double arm_bend_radians = Math.PI / 32 * arm_bend;

                    // For a negative bend the width is mirrored, so the blade's second edge still
                    // lies between the bent point and the tip angle.
                    if (arm_bend_radians < 0)
                        arm_width_radians = -arm_width_radians;

                    // Dividing by 101 keeps the center inside the bitmap for SetPixel: -50 gives 0
                    // and +50 gives w*100/101, which is under w. With w = 50 and offset 0 the
                    // column is 24.
                    Point center = new Point(w * (left_right+50)/101, h * (top_bottom+50)/101);

                    // Three arms sit 0, 2.09 and 4.19 radians past the current angle.
                    for (int i = 0; i < arm_count; i++ )
                    {
                        DrawArm (graph, center, radius,
                            angle + 2 * Math.PI * i / arm_count,
                            arm_width_radians, arm_bend_radians, i);
                    }

                    bm.SetPixel(center.X, center.Y, buffer.GetColor(0));
                }

                buffer.LoadBitmap(bm);
            }

            // Now update the movement for the next frame
            double offset = (double)e_Speed.GetValue(buffer.TimeRatio) / 200;
            // At speed 12 the pinwheel turns 0.06 radians per frame; CCW subtracts, which turns it
            // counter-clockwise on screen.
            angle += (e_CCW) ? -offset : offset;
        }
    }
}
