namespace Obnevio.BatchProcessor.ComponentModel.Annotations
{
    /// <summary>
    /// Defines enumerations for annotations. 
    /// DO NOT MODIFY THESE VALUES!!
    /// </summary>
    public static class LFSOEnums
    {
        #region Line Ending

        /// <summary>
        /// The line ending style.
        /// </summary>
        public enum Line_Ending
        {
            /// <summary>
            /// No line ending.
            /// </summary>
            ENDING_NONE = 0,

            /// <summary>
            /// An open ended line.
            /// </summary>
            ENDING_OPEN = 1,

            /// <summary>
            /// A closed ended line.
            /// </summary>
            ENDING_CLOSED = 2,

            /// <summary>
            /// The reverse of the open line ending.
            /// </summary>
            ENDING_OPEN_REVERSED = 3,

            /// <summary>
            /// The reverse of the closed line ending.
            /// </summary>
            ENDING_CLOSED_REVERSED = 4,

            /// <summary>
            /// An butt line ending.
            /// </summary>
            ENDING_BUTT = 5,

            /// <summary>
            /// A diamond line ending.
            /// </summary>
            ENDING_DIAMOND = 6,

            /// <summary>
            /// A round line ending.
            /// </summary>
            ENDING_ROUND = 7,

            /// <summary>
            /// A square line ending.
            /// </summary>
            ENDING_SQUARE = 8,

            /// <summary>
            /// A slash line ending.
            /// </summary>
            ENDING_SLASH = 9
        }
        #endregion

        #region Line Style

        /// <summary>
        /// Specifies the line style of the annotation.
        /// </summary>
        public enum Line_Style
        {
            /// <summary>
            /// Solid line
            /// </summary>
            STYLE_SOLID = 0,

            /// <summary>
            /// Dashed -1- line 
            /// </summary>
            STYLE_DASHED_1,

            /// <summary>
            /// Dashed -2- line 
            /// </summary>
            STYLE_DASHED_2,

            /// <summary>
            /// Dashed -3- line 
            /// </summary>
            STYLE_DASHED_3,

            /// <summary>
            /// Dashed -4- line 
            /// </summary>
            STYLE_DASHED_4,

            /// <summary>
            /// Dashed -5- line 
            /// </summary>
            STYLE_DASHED_5,

            /// <summary>
            /// Dashed -6- line 
            /// </summary>
            STYLE_DASHED_6,

            /// <summary>
            /// Cloud -1- line 
            /// </summary>
            STYLE_CLOUD_1,

            /// <summary>
            /// Cloud -2- line
            /// </summary>
            STYLE_CLOUD_2
        }

        #endregion

        #region Text Direction

        /// <summary>
        /// Text Direction.  
        /// The values were chosen to make the "&amp;" operator 
        /// work in a bitwise context and tell us two things at once.
        /// </summary>
        public enum Direction
        {
            /// <summary>
            /// Left to right
            /// </summary>
            LEFT_TO_RIGHT = 0,

            /// <summary>
            /// Right to left
            /// </summary>
            RIGHT_TO_LEFT = 1,

            /// <summary>
            /// Top to bottom
            /// </summary>
            TOP_TO_BOTTOM = 2,

            /// <summary>
            /// Bottom to top
            /// </summary>
            BOTTOM_TO_TOP = 3
        }

        #endregion

        #region Box Styles

        /// <summary>
        /// Specifies the box style of the annotation.
        /// </summary>
        public enum Box_Style
        {
            /// <summary>
            /// Box is rectangular 
            /// </summary>
            BOX_STYLE_RECTANGLE = 0,

            /// <summary>
            /// Box is ellipse / cicular
            /// </summary>
            BOX_STYLE_ELLIPSE = 1,

            /// <summary>
            /// Box is rounded rectangle
            /// </summary>
            BOX_STYLE_ROUNDED_RECTANGLE = 2
        }

        #endregion

        #region Fill Style

        /// <summary>
        /// Specifies the fill style of the annotation.
        /// </summary>
        public enum Fill_Style
        {
            /// <summary>
            /// No filling
            /// </summary>
            FILL_STYLE_NONE = 0,

            /// <summary>
            /// Solid fill
            /// </summary>
            FILL_STYLE_SOLID = 1
        }
        #endregion
    }
}
