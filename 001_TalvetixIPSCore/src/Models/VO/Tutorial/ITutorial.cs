namespace Talvetix.IPS.Core.Models.VO.Tutorial
{
    /// <summary>
    /// A page of the tutorial.
    /// </summary>
    public interface ITutorial
    {
    }
}
