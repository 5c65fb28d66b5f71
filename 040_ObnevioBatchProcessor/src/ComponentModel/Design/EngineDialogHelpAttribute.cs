using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.Project;
using System.Reflection;
using Obnevio.Collections;
using Obnevio.ComponentModel;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	/// <summary>
	/// Specifies a custom help reference, other than the default, to display when
	/// the user clicks Help for engine's configuration dialogs
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple=true)]
	public class EngineDialogHelpAttribute: EditPanelHelpItemAttribute
	{
		/// <summary>
		/// Several instances can sit on one engine proxy type, one for each dialog that needs its
		/// own help link.
		/// </summary>
		private EngineProxy.EngineDialogs dialog;
		/// <summary>
		/// Creates a new instance of the EngineDialogHelpAttribute
		/// </summary>
		/// <param name="dialog">The dialog to associate the help reference with</param>
		public EngineDialogHelpAttribute(EngineProxy.EngineDialogs dialog)
		{
			this.dialog = dialog;
		}

		/// <summary>
		/// Gets the identifier for a engine panel
		/// </summary>
		public EngineProxy.EngineDialogs Dialog
		{
			get
			{
				return this.dialog;
			}
		}

        /// <summary>
        /// Gets an array of EngineDialogHelpAttribute for the given engine proxy
        /// </summary>
        /// <param name="proxy">The engine interface</param>
        /// <returns>Custom help for engine's dialogs</returns>
        public static EngineDialogHelpAttribute[] GetEngineHelpItemAttributes(EngineProxy proxy)
        {
            List<EngineDialogHelpAttribute> atts = new List<EngineDialogHelpAttribute>();
            // A null proxy yields an empty array, never null, so callers can iterate without a
            // check.
            if (proxy == null)
                return atts.ToArray();

            // Inherit is true, so help attributes declared on base proxy types are returned as
            // well.
            object[] customAttributes = proxy.GetType().GetCustomAttributes(
                typeof(EngineDialogHelpAttribute), true);
            foreach (EngineDialogHelpAttribute att in customAttributes)
            {
                atts.Add(att);
            }

            return atts.ToArray();
        }
	}
}
