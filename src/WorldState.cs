namespace TheRavensCall
{
    /// <summary>
    /// Global raid state.
    /// </summary>
    public static class WorldState
    {
        /// <summary>
        /// Plain mutable static fields; RaidType starts empty.
        /// </summary>
        public static bool   RaidActive = false;
        public static string RaidType   = "";
    }
}
