namespace update.Lib.Contracts.Graphs
{
    using System.Collections.Generic;

    /// <summary>
    ///   Result of a graph layout operation. Might contain vertex coordinates, Edge paths, etc.
    /// </summary>
    public class GraphLayout
    {
        /// <summary>
        /// Positions are keyed by string, the same kind of key as Vertex.Id.
        /// </summary>
        public IDictionary<string, Point2D> VertexPositions { get; set; }

        public IList<EdgeRoute> EdgeRoutes { get; set; }
    }
}
