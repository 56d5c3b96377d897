namespace update.Lib.Contracts.Graphs
{
    /// <summary>
    ///   Edge of a <see cref="Graph" />.
    /// </summary>
    public class Edge
    {
        public string Id { get; set; }

        /// <summary>
        /// Source and Target are plain strings, and nothing here checks them against the vertices
        /// of a graph.
        /// </summary>
        public string Source { get; set; }

        public string Target { get; set; }
    }
}
