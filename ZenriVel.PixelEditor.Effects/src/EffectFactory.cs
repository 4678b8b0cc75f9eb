/*
 * Builds parameter strings for effects without any user interface: `MovieParms` fills a freshly
 * reset movie effect and serialises it, and `NoneParms` yields an empty string.
 */
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor.Effects
{
    public static class EffectFactory
    {
        public static string MovieParms(string movieFile, bool scale, bool fullLength)
        {
            EffectMovie e = new EffectMovie();
            e.ResetParms();
            e.e_Movie_File = movieFile;
            e.e_Scale_Image = scale;
            e.e_Full_Length = fullLength;
            return e.Parms2String();
        }
        
        public static string NoneParms()
        {
            return string.Empty;
        }
    }
}
