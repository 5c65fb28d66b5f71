/*
 * Carries a verb's visibility, enabled state and tooltip, with flags recording which of them
 * changed since construction or the last Reset. A setter flags a change only when the new value
 * differs.
 */
using System;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	public class FieldVerbUpdateArgs: EventArgs
	{
		private FieldVerb verb;
		private bool visibleChanged = false;
		private bool enabledChanged = false;
		private bool toolTipChanged = false;
		private bool visible = true;
		private bool enabled = true;
		private string toolTip = string.Empty;

		public FieldVerbUpdateArgs(FieldVerb verb)
		{
			this.verb = verb;
		}

		/// <summary>
		/// Values go through the setters, so the flags mark differences from the defaults true,
		/// true and empty. Passing false, true and "x" sets VisibleChanged and ToolTipChanged but
		/// not EnabledChanged.
		/// </summary>
		public FieldVerbUpdateArgs(FieldVerb verb, bool visible, bool enabled, string toolTip)
			:this(verb)
		{
			this.Visible = visible;
			this.Enabled = enabled;
			this.ToolTip = toolTip;
		}

		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				if (visible != value)
				{
					this.visible = value;
					this.visibleChanged = true;
				}
			}
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				if (enabled != value)
				{
					this.enabled = value;
					this.enabledChanged = true;
				}
			}
		}

		public string ToolTip
		{
			get
			{
				return toolTip;
			}
			set
			{
				if (toolTip != value)
				{
					toolTip = value;
					this.toolTipChanged = true;
				}
			}
		}

		public bool VisibleChanged
		{
			get
			{
				return this.visibleChanged;
			}
		}

		public bool EnabledChanged
		{
			get
			{
				return this.enabledChanged;
			}
		}

		public bool ToolTipChanged
		{
			get
			{
				return this.toolTipChanged;
			}
		}

		/// <summary>
		/// Clears only the flags; the values stay.
		/// </summary>
		public void Reset()
		{
			this.visibleChanged = false;
			this.enabledChanged = false;
			this.toolTipChanged = false;
		}

		public FieldVerb Verb
		{
			get
			{
				return verb;
			}
		}
	}
}
