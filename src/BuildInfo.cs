namespace AcolyteBetterEcho
{
    /// <summary>
    /// Shared version text for the BepInEx plugin attribute.
    /// </summary>
    internal static class BuildInfo
    {
        /// <summary>
        /// BepInPlugin requires a compile-time constant, so the version lives here as a const.
        /// </summary>
        public const string Version = "0.1.0";
    }
}
