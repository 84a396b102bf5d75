/*
 * Named RGB colours for the app's interface. Each is a static instance of a small mutable class
 * holding integer red, green and blue values.
 */
namespace Talvetix.IPS.Core
{
    /// <summary>
    /// Talvetix colors.
    /// </summary>
    public static class TalvetixColors
    {

        /// <summary>
        /// These fields are not readonly and RGBValue's properties are settable, so a change to any
        /// colour is seen by every user of it.
        /// </summary>
        public static RGBValue HeaderBackground = new RGBValue(226, 35, 26);
        public static RGBValue SectionBackground = new RGBValue(239, 239, 244);
        public static RGBValue RefreshBackground = new RGBValue(102, 102, 102);
        public static RGBValue SectionHeaderText = new RGBValue(68, 124, 171);
        public static RGBValue BlackText = new RGBValue(51, 51, 51);
        public static RGBValue TileInAlarmBackground = new RGBValue(212, 186, 192);
        public static RGBValue TileInAlarmText = new RGBValue(153, 89, 108);
        public static RGBValue ButtonColor = new RGBValue(0, 172, 222);
        public static RGBValue ButtonTextColor = new RGBValue(255, 255, 255);
        public static RGBValue GraphBackgroundColor = new RGBValue(255, 255, 255);
    }

    /// <summary>
    /// Rgb value.
    /// </summary>
    public class RGBValue { 
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        /// <summary>
        /// The components are stored as given, with no range check.
        /// </summary>
        public RGBValue(int r, int g, int b)
        {
            this.Red = r;
            this.Green = g;
            this.Blue = b;
        }
    }
}
