/*
 * Sets the assembly and file version attributes and holds the publication years as string
 * constants.
 */
using System.Reflection;
using System.Runtime.CompilerServices; 

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

namespace ZenriVel
{
    internal static class AssemblyConstants
    {
        public const string CurrentPublicationYear = "2015";

        public const string FirstPublicationYear = "2015";
    }
}
