// Stand-in for HarmonyX's Harmony.UnpatchSelf, which Lib.Harmony lacks.
namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        /// <summary>
        /// Removes only the patches that this instance's ID owns.
        /// </summary>
        public static void UnpatchSelf(this Harmony harmony)
        {
            harmony.UnpatchAll(harmony.Id);
        }
    }
}
