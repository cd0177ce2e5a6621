using HarmonyLib;

namespace CoasterMod
{
    /// <summary>
    /// Targets PlayerController.Start; the prefix and postfix only write debug log lines around it
    /// and change no behavior.
    /// </summary>
    [HarmonyPatch(typeof(PlayerController))]
    internal static class ExamplePlayerControllerPatch
    {
        /// <summary>
        /// Returning void from a prefix means the original Start always still runs.
        /// </summary>
        [HarmonyPatch("Start")]
        [HarmonyPrefix]
        private static void Start_Prefix(PlayerController __instance)
        {
            // Use this to patch methods in PlayerController!
            // You can also patch other classes, as single files or directories.
            CoasterMod.Logger.LogDebug($"{__instance} Start Prefix");
        }

        [HarmonyPatch("Start")]
        [HarmonyPostfix]
        private static void Start_Postfix(PlayerController __instance)
        {
            // You can also do Postfixes on methods.
            CoasterMod.Logger.LogDebug($"{__instance} Start Postfix");
        }
    }
}
