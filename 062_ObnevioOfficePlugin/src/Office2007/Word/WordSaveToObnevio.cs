/*
 * Connects Word 2007 to a document saver through the ribbon: each ribbon callback looks up an
 * operation by the control's Id and hands the call to it. Startup creates the saver for the Word
 * application, subscribes to its UI-updated event and registers its handlers. StartupComplete then
 * refreshes the ribbon, and ShutdownComplete disposes the saver. The ribbon reference comes from
 * the load callback, and refreshes do nothing until it arrives. When there is no saver or no
 * matching operation, getters return an empty string, false or null, and actions do nothing.
 */
using Obnevio.OfficePlugin.Operation;
using Obnevio.OfficePlugin.Operation.ComponentModel;
using Obnevio.OfficePlugin.Operation.ComponentModel.Word;
using Obnevio.OfficePlugin.Operation.Utility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using System;
using System.Runtime.InteropServices;

using UI = Obnevio.OfficePlugin.UI;
using Common = Obnevio.OfficePlugin.Common;

namespace Obnevio.OfficePlugin.Office2007.Word
{
	#region Main Class Definition

	[ProgId("Word2007SaveToObnevio.Save")]
	[Guid("5A6383B2-D35D-4bb8-82E6-7BEF7532A05C")]
	[ComVisible(true), CLSCompliant(false)]
	public sealed class WordSaveToObnevio : IDTExtensibility2Base, IRibbonExtensibility
	{
		/// <summary>
		/// Exists only between Startup and ShutdownComplete; while it is null, GetOperation returns
		/// null, so every callback falls back to its default.
		/// </summary>
		private Word2007DocumentSaver docSaver;
		/// <summary>
		/// Stored by ObnevioRibbon_Load; until that call, UpdateRibbonUI is a no-op.
		/// </summary>
		private IRibbonUI ribbonUI;

		protected override string ApplicationCaption { get { return "Word"; } }
		protected override string ApplicationVersion { get { return "2007"; } }

		public WordSaveToObnevio()
		{ }

		private void UpdateRibbonUI()
		{
			if (ribbonUI != null)
			{
				// Makes Office call the get callbacks again for every control, so labels and
				// enabled and visible states are read afresh from the operations.
				ribbonUI.Invalidate();
			}
		}

		private IOperation GetOperation(string controlId)
		{
			if (docSaver != null)
			{
				return docSaver.GetOperation(controlId);
			}
			return null;
		}

		protected override bool PreConditionCheck()
		{
			return OfficeUtil.IsOffice2007();
		}

		#region IDTExtensibility2Base

		protected override void Startup(object application, object addInInst)
		{
			if ((addInInst != null) && (addInInst is COMAddIn))
			{
				COMAddIn comAddIn = (COMAddIn)addInInst;
				// Publishes this instance through the COM add-in's Object property.
				comAddIn.Object = this;
			}

			// The as cast yields null when the host object is not a Word Application, and that
			// null is what the saver receives.
			docSaver = new Word2007DocumentSaver(application as Microsoft.Office.Interop.Word.Application);
			// Every UI change the saver reports triggers a ribbon refresh.
			docSaver.WordUIUpdated += delegate(object param, EventArgs e)
			{
				UpdateRibbonUI();
			};
			docSaver.RegisterEventHandlers();
		}

		protected override void StartupComplete()
		{
			UpdateRibbonUI();
		}

		protected override void Shutdown()
		{ }

		protected override void ShutdownComplete()
		{
			if (docSaver != null)
			{
				// Disposing and then clearing the field means later ribbon callbacks find no saver
				// and return their defaults.
				docSaver.Dispose();
				docSaver = null;
			}
		}

		protected override ISaverProxy GetSaverProxy()
		{
			return docSaver;
		}

		#endregion IDTExtensibility2Base

		#region IRibbonExtensibility Members

		#region ObnevioRibbon_Load

		public void ObnevioRibbon_Load(IRibbonUI ribbonUI)
		{
			this.ribbonUI = ribbonUI;
		}

		#endregion ObnevioRibbon_Load

		#region GetContent

		public string GetContent(IRibbonControl control)
		{
			// The same lookup-then-delegate pattern repeats in every callback below; only the
			// fallback differs by return type.
			IOperation op = GetOperation(control.Id);
			if (op != null)
			{
				return op.GetContent();
			}
			else
			{
				return string.Empty;
			}
		}

		#endregion GetContent

		#region GetDescription

		public string GetDescription(IRibbonControl control)
		{
			IOperation op = GetOperation(control.Id);
			if (op != null)
			{
				return op.GetDescription();
			}
			else
			{
				return string.Empty;
			}
		}

		#endregion GetDescription

		#region GetEnabled

		public bool GetEnabled(IRibbonControl control)
		{
			IOperation op = GetOperation(control.Id);
			if (op != null)
			{
				return op.GetEnabled();
			}
			else
			{
				return false;
			}
		}

		#endregion GetEnabled

		#region GetLabel

		public string GetLabel(IRibbonControl control)
		{
			IOperation op = GetOperation(control.Id);
			if (op != null)
			{
				return op.GetLabel();
			}
			else
			{
				return string.Empty;
			}
		}

		#endregion GetLabel

		#region GetImage

		public stdole.IPictureDisp GetImage(IRibbonControl control)
		{
			IOperation op = GetOperation(control.Id);
			if (op != null)
			{
				return op.GetImage();
			}
			else
			{
				return null;
			}
		}

		#endregion GetImage

		#region GetSupertip

		public string GetSupertip(IRibbonControl control)
		{
			IOperation op = GetOperation(control.Id);
			if (op != null)
			{
				return op.GetSupertip();
			}
			else
			{
				return string.Empty;
			}
		}

		#endregion GetSupertip

		#region GetVisible

		public bool GetVisible(IRibbonControl control)
		{
			IOperation op = GetOperation(control.Id);
			if (op != null)
			{
				return op.GetVisible();
			}
			else
			{
				return false;
			}
		}

		#endregion GetVisible

		#region Action(IRibbonControl control)

		public void Action(IRibbonControl control)
		{
			IOperation op = GetOperation(control.Id);
			if (op != null)
			{
				op.Action();
			}
		}

		#endregion Action(IRibbonControl control)

		#region Action(IRibbonControl control, ref bool cancelDefault)

		/// <summary>
		/// Signature for repurposed built-in commands; the operation can set cancelDefault to true
		/// to stop Word's own handling of the command.
		/// </summary>
		public void ActionRefBool(IRibbonControl control, ref bool cancelDefault)
		{
			IOperation op = GetOperation(control.Id);
			if (op != null)
			{
				op.Action(ref cancelDefault);
			}
		}

		#endregion Action(IRibbonControl control, ref bool cancelDefault)

		#region GetCustomUI

		string IRibbonExtensibility.GetCustomUI(string RibbonID)
		{
			// An empty string tells Office to add no custom ribbon XML, so the controls appear
			// only when StartedInUI is true.
			if (!StartedInUI)
			{
				return string.Empty;
			}

			return WordOperationBaseEx.GetCustomUI();
		}

		#endregion GetCustomUI

		#endregion IRibbonExtensibility Members
	}

	#endregion Main Class Definition
}
