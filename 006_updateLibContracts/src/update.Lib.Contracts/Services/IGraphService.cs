/*
 * Computes a non-null layout for a non-null graph using the given layout options.
 */
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Graphs;

namespace update.Lib.Contracts.Services
{
    public interface IGraphService
    {
        [NotNull]
        GraphLayout Layout([NotNull] Graph graph, GraphLayoutOptions options);
    }
}
