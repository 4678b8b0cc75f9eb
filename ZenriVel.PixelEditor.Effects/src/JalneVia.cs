/*
 * Supplies one `Author` string for every effect deriving from `JalneVia`.
 */
using System.Runtime.CompilerServices;

namespace ZenriVel.PixelEditor.Effects
{
    abstract class JalneVia : EffectBaseClass 
    {

        public override string Author()
        {
            return "ZenriVel";
        }

    }
}
