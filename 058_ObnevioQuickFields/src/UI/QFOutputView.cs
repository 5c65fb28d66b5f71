/*
 * Output pane that applies the user's colour and font overrides from QFSettings, builds its log
 * file path from the session's token template, and accepts messages only when verbosity is not
 * None.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Desktop = Obnevio.BatchProcessor.UI;
using IO = System.IO;
using BPManager = Obnevio.BatchProcessor.BPManager;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.QuickFields.UI
{
	class QFOutputView : Desktop.OutputView3
	{
		public QFOutputView()
		{
			// The overrides are applied between SuspendUpdate and ResumeUpdate; only settings that
			// are not Color.Empty or null replace the base class defaults.
			SuspendUpdate();
			if (QFSettings.Current.OutputErrorColor != Color.Empty)
				ErrorColor = QFSettings.Current.OutputErrorColor;
			if (QFSettings.Current.OutputWarningColor != Color.Empty)
				WarningColor = QFSettings.Current.OutputWarningColor;
			if (QFSettings.Current.OutputInformationColor != Color.Empty)
				InformationColor = QFSettings.Current.OutputInformationColor;
			if (QFSettings.Current.OutputTokenColor != Color.Empty)
				TokenColor = QFSettings.Current.OutputTokenColor;
			if (QFSettings.Current.OutputProcessingSummaryColor != Color.Empty)
				ProcessingSummaryColor = QFSettings.Current.OutputProcessingSummaryColor;
			if (QFSettings.Current.OutputProcessNameColor != Color.Empty)
				ProcessNameColor = QFSettings.Current.OutputProcessNameColor;
			if (QFSettings.Current.OutputPaneFont != null)
				Font = QFSettings.Current.OutputPaneFont;
			ResumeUpdate();
		}

		/// <summary>
		/// Returns null when no session is open. An unsaved session, one with an empty Path, uses
		/// its Name as the session-file token; otherwise the file name without its extension is
		/// used.
		/// </summary>
		public string OutputLogPath
		{
			get
			{
				if (QFManager.CurrentSession != null)
				{
					using (TokenResolver tokenResolver = new TokenResolver())
					{
						tokenResolver.ConvertStringNewLinesToSpaces = true;
						string sessionFile = string.IsNullOrEmpty(QFManager.CurrentSession.Path) ? QFManager.CurrentSession.Name :
							IO.Path.GetFileNameWithoutExtension(QFManager.CurrentSession.Path);
						tokenResolver.AddToken(Resources.Token_SessionFile, sessionFile);
						tokenResolver.AddToken(Resources.Token_SessionName, QFManager.CurrentSession.Name);
						tokenResolver.AddToken(Resources.Token_Date, DateTime.Now.ToString("yyyy-MM-dd"));// ISO date
						return tokenResolver.ResolveTokens(QFManager.CurrentSession.GeneralSettings.OutputLogPath);
					}
				}
				else
				{
					return null;
				}
			}
		}

		public override string AutoSavePath
		{
			get
			{
				return OutputLogPath;
			}
			// The path always comes from the session setting, so assignments are ignored.
			set
			{
				//this shouldn't be changed, so ignore any attempts
			}
		}

		/// <summary>
		/// Writes to the resolved log path, passing false as the second argument when the
		/// application runs silently.
		/// </summary>
		public override bool SaveToText()
		{
			return base.SaveToText(OutputLogPath, !BPManager.Application.IsSilent);
		}

		protected override bool ShouldAddMessages
		{
			get
			{
				return QFSettings.Current.OutputPaneVerbosity != OutputVerbosity.None;
			}
		}
	}
}
