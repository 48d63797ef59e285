/*
 * Sends plugin messages of each severity to a single BepInEx log source named after the plugin.
 */
using BepInEx.Logging;

namespace TeleportationMeads.Utils
{
    public static class Logging
    {
        /// <summary>
        /// Created once when the class is initialized and shared by every method here.
        /// </summary>
        private static readonly ManualLogSource TMLogger = BepInEx.Logging.Logger.CreateLogSource(Plugin.modName);

        public static void LogDebug(string debug)
        {
            TMLogger.LogDebug(debug);
        }
        public static void LogInfo(string info)
        {
            TMLogger.LogInfo(info);
        }
        public static void LogWarning(string warning)
        {
            TMLogger.LogWarning(warning);
        }
        public static void LogError(string error)
        {
            TMLogger.LogError(error);
        }
    }
}
