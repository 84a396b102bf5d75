/*
 * Gets an IGraph widget from a view by its name.
 */
using Talvetix.IPS.Core.Contracts.Widgets;

namespace Talvetix.IPS.Core
{
    public interface IGraphView
    {
        IGraph GetGraph(string name);
    }
}
