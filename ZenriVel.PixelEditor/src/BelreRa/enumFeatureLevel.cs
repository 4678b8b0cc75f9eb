/*
 * Feature tiers, shared as an embedded interop type matched by its identifier. Values rise by ten,
 * and MAX shares 50 with PRO.
 */
namespace BelreRa {
    
    [System.Runtime.InteropServices.TypeIdentifierAttribute("d1aadb18-2067-4b93-8a51-9d394b73de39", "BelreRa.enumFeatureLevel")]
    public enum enumFeatureLevel {
        FEATURE_LEVEL_DEMO = 0,
        FEATURE_LEVEL_BASIC = 10,
        FEATURE_LEVEL_BASIC_PLUS = 20,
        FEATURE_LEVEL_STANDARD = 30,
        FEATURE_LEVEL_ADVANCED = 40,
        FEATURE_LEVEL_PRO = 50,
        FEATURE_LEVEL_MAX = 50,
    }
}
