namespace Talvetix.IPS.Core.Contracts.Widgets
{
    /// <summary>
    /// A graph widget of the platform, set up by a GraphManager.
    /// </summary>
    public interface IGraph
    {
    }
}
