using System;
using System.Collections.Generic;
using Obnevio.UI;
using System.Drawing;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// A component which will draw red squiggles underneath SelneDorBox text.
    /// </summary>
    public interface IUnderliningComponent : IDisposable
    {
        /// <summary>
        /// Whether the component is active.
        /// </summary>
        bool Enabled { get; set; }
        /// <summary>
        /// The list of squiggly ranges.
        /// </summary>
        System.Collections.Generic.IList<TextboxUnderliningRange> UnderlineRanges { get;  }
        /// <summary>
        /// Whether the component is interested in intecepting Paint messages of this textbox.
        /// </summary>
        bool InterceptPaintMessage { get; }
        /// <summary>
        /// Called when the textbox intercepts a Paint message.
        /// </summary>
        void HandlePaintMessage();
        /// <summary>
        /// Do the drawing; call this to draw the component onto the textbox.
        /// </summary>
        /// <param name="textbox"></param>
        /// <param name="g"></param>
        void Draw(SelneDorBox textbox, Graphics g);
    }
}
