/*
 * Base for all dashboard tiles. The constructor sets up a Simple, non-alarm tile with no icon and
 * a placeholder title. It also resolves the conversion manager and format service from the Mvx
 * container, so both must be registered before any tile is created. Subclass constructors run
 * after it and overwrite these defaults.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.Models.VO.Tiles
{
    public class TileVO : BaseVO, ITile
    {
        protected IConversionManager _conversionManager;
        protected IFormatService _formatService;

        public TileVO()
        {
            Type = TileTypeEnum.Simple;
            Icon = TileIconEnum.None;
            InAlarm = false;
            Title = "Tile";
            _conversionManager = Mvx.Resolve<IConversionManager>();
            _formatService = Mvx.Resolve<IFormatService>();
        }

        /// <summary>
        /// Sets the label text.
        /// </summary>
        protected void SetLabelText()
        {
            // Called only when a tile has a reading, so no-data tiles keep null labels.
            Label1 = TextSource.GetText("Tile.Value");
            Label2 = TextSource.GetText("Tile.Date");
            Label3 = TextSource.GetText("Tile.Time");
        }

        public TileTypeEnum Type { get; set; }

        public bool InAlarm { get; set; }

        public string Title { get; set; }

        public string Label1 { get; set; }

        public string Value1 { get; set; }

        public string Label2 { get; set; }

        public string Value2 { get; set; }

        public string Label3 { get; set; }

        public string Value3 { get; set; }

        public TileIconEnum Icon { get; set; }

        public MvxCommand Command { get; set; }
    }
}
