namespace update.Lib.Contracts.Graphs
{
    /// <summary>
    ///   Vertex of a <see cref="Graph" /> or a <see cref="GraphLayout" />.
    /// </summary>
    public class Vertex
    {
        public string Id { get; set; }

        /// <summary>
        /// Width and Height are doubles with no unit or range check and default to 0.
        /// </summary>
        public double Width { get; set; }

        public double Height { get; set; }
    }
}
