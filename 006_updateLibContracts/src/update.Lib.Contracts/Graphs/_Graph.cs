namespace update.Lib.Contracts.Graphs
{
    using System.Collections.Generic;

    /// <summary>
    ///   Abstract description of a graph.
    /// </summary>
    public class Graph
    {
        public Vertex[] Vertices { get; set; }

        public Edge[] Edges { get; set; }

        /// <summary>
        /// This open key/value bag is null unless the caller assigns one, like the arrays above.
        /// </summary>
        public IDictionary<string, object> Data { get; set; }
    }
}
