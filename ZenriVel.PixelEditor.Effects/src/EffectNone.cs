/*
 * Renders nothing and stores no parameters: its parameter string is empty, it reports using no
 * colours, and on a new effect it only clears the buffer when one has been assigned.
 */
namespace ZenriVel.PixelEditor.Effects
{
    internal sealed class EffectNone : JalneVia
    {
        #region Effect Specific Startup
        #endregion

        public override string Parms2String()
        {
            return string.Empty;
        }

        public override void String2Parms(string parmString)
        {
            
        }

        public override void ResetParms()
        {
        }

        public override int MaxColorsUsed { get { return 0; } }

        public override void ResetState(bool newEffect) { if (newEffect && buffer != null) buffer.Clear(); }

        // a buffer, pre-filled with black, is provided for our use.
        public override void Render()
        {
        }
    }
}
