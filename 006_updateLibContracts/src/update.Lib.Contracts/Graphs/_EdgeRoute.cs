namespace update.Lib.Contracts.Graphs
{
    /// <summary>
    /// Route of an <see cref="Edge" />.
    /// </summary>
    public class EdgeRoute
    {
        public string Id { get; set; }

        public string Source { get; set; }

        public string Target { get; set; }

        /// <summary>
        /// This array has no default, so it stays null until assigned.
        /// </summary>
        public Point2D[] Route { get; set; }
    }
}
