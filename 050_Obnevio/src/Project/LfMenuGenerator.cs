using System;
using System.Windows.Forms;
using System.Resources;
using System.Security;
using System.Security.Principal;

using Obnevio.Util;
using Obnevio.Project;

namespace Obnevio.Project
{
	/// <summary>
	/// Subclasses turn an LfMenu into a UI menu object; the returned type is left to the subclass.
	/// </summary>
	public abstract class LfMenuGenerator : IDisposable
	{
        public abstract object GenerateMenuItem(LfMenu menu);

        /// <summary>
		/// Returns true if the given menu item is not null and supports click events.
		/// </summary>
		/// <param name="menuItem"></param>
		/// <returns></returns>
        protected bool DoesMenuItemSupportsClickEvent(LfMenuItem menuItem)
		{
            // A null item is treated as not clickable instead of throwing.
            if (menuItem == null)
                return false;
            return menuItem.SupportsClickEvent;
		}

        /// <summary>
        /// Releases all resources used by this <see cref="Obnevio.Project.LfMenuGenerator" />.
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs without a finalizer; subclasses release resources by overriding
            // Dispose(bool).
            this.Dispose(true);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the 
        /// <see cref="Obnevio.Project.LfMenuGenerator" /> and optionally 
        /// releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {

        }
    }
}
