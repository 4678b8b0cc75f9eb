/*
 * Holds the publication year constants, with warnings silenced only here.
 */
#pragma warning disable

namespace ZenriVel {
    internal static class AssemblyConstants {
        public const string CurrentPublicationYear = "2015";
        public const string FirstPublicationYear = "2015";
    }
}
#pragma warning restore
