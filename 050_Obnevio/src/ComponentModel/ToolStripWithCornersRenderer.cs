/*
 * A professional tool strip renderer with RoundedEdges turned off. Since the constructor is
 * protected, outside code reaches it through one shared instance that is created on first use.
 */
using System.Windows.Forms;

namespace Obnevio.ComponentModel
{
    public class ToolStripWithCornersRenderer : ToolStripProfessionalRenderer
    {
        private static ToolStripWithCornersRenderer defaultInstance;

        protected ToolStripWithCornersRenderer()
        {
            this.RoundedEdges = false;
        }

        public static ToolStripWithCornersRenderer Default
        {
            get
            {
                // Created on the first read and returned on every later read.
                if (defaultInstance == null)
                    defaultInstance = new ToolStripWithCornersRenderer();
                return defaultInstance;
            }
        }
    }

}
