using System.Drawing;


namespace Obnevio.Theme
{
    /// <summary>
    /// Color constants to use across all controls
    /// </summary>
    public static class ThemeColors
    {
        // Screenshot examples
        // Inbox main screen 
        /// <summary>
        /// Reviewing blue sidebar, selected file.
        /// </summary>
        public const string SoftBlueColorHex = "#E7F1F7";
        /// <summary>
        /// Inbox main frame background.
        /// </summary>
        public const string SurfaceGrayHex = "#E6E6E6";

        // Quick Edit page sample colors.
        /// <summary>
        /// Quick Edit status bar
        /// </summary>
        public const string UltraLightGrayHex = "#F3F3F3";
        /// <summary>
        /// Quick Edit active template
        /// </summary>
        public const string OceanBlueHex = "#0069BA";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string FogWhiteHex = "#FBFBFB";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string CreamWhiteHex = "#FFF9EE";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string CreamOrangeHex = "#F9E3BB";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string PaperWhiteHex = "#FAFAFA";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string BeigeWhiteHex = "#FFF9EF";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string LightGrayEBHex = "#EBEBEB";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string PrimaryLightBlueHex = "#D6E0F3";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string PressedLightBlueHex = "#A3BDE3";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string LightGrayE4Hex = "#E4E4E4";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string LinkBlueHex = "#C1D6F3";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string PastelBlueHex = "#B5D5F4";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string LightGrayDCHex = "#DCDCDC";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string CreamYellowHex = "#FFF2D9";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string IcyBlueHex = "#BCD9E9";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string LightGreyWhite = "#FDFDFD";
        /// <summary>
        /// Soon to be deprecated
        /// </summary>
        public const string TransparentBlue = "#B2C9D0";
    }

}
