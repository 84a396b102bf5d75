/*
 * Abstract base for graph setup objects: it keeps the GraphConfiguration passed in for subclasses,
 * which must implement Setup for a given IGraph.
 */
using Talvetix.IPS.Core.Contracts.Widgets;
using Talvetix.IPS.Core.Models.VO.Graphs;

namespace Talvetix.IPS.Core.Graph
{
    public abstract class GraphManager
    {
        protected GraphConfiguration _graphConfiguration;

        public GraphManager(GraphConfiguration graphConfiguration)
        {
            _graphConfiguration = graphConfiguration;
        }

        public abstract void Setup(IGraph baseGraph);
    }
}
