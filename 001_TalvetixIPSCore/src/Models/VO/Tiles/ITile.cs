namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    /// <summary>
    /// A tile of a device's detail grid.
    /// </summary>
    public interface ITile
    {
    }
}
