/*
 * Describes one action shown beside a field: its name, image key, tooltip, enabled and visible
 * state, and a rank used to order verbs. Every setter except SuggestedRank calls a virtual hook
 * only when the value really changes. RequestUpdate hands out one reused FieldVerbUpdateArgs
 * carrying the current state.
 */
using Obnevio.Project;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Collections;
using System.Diagnostics;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
	[DebuggerDisplay("Name: {Name}, ToolTip: {ToolTipText}, {Enabled ? \"Enabled\" : \"Disabled\"}, {Visible ? \"Visible\" : \"Hidden\"}")]
	public class FieldVerb 
	{
		private string name;
		private string tooltipText;
		private string imageKey;
		private FieldContext context;
		private FieldVerbUpdateArgs updateArgs;
		private NoisyList<Command> commands = new NoisyList<Command>();
		private bool enabled = true;
		private bool visible = true;
		/// <summary>
		/// Defaults to int.MaxValue, so verbs that never get a rank sort after every ranked verb in
		/// FieldVerbCollection.
		/// </summary>
		private int suggestedRank = int.MaxValue;

		public FieldVerb(string name, FieldContext context)
		{
			this.name = name;
			this.context = context;
		}

		public string ImageKey
		{
			get
			{
				return this.imageKey;
			}
			set
			{
				if (imageKey != value)
				{
					string oldValue = imageKey;
					imageKey = value;
					OnImageKeyChanged(oldValue, value);
				}
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				if (name != value)
				{
					string oldValue = name;
					name = value;
					OnNameChanged(oldValue, value);
				}
			}
		}

		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				if (enabled != value)
				{
					enabled = value;
					OnEnabledChanged();
				}
			}
		}

		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				if(visible != value)
				{
					visible = value;
					OnVisibleChanged();
				}
			}
		}

		public string ToolTipText
		{
			get
			{
				return this.tooltipText;
			}
			set
			{
				if (tooltipText != value)
				{
					string oldValue = tooltipText;
					tooltipText = value;
					OnToolTipTextChanged(oldValue, value);
				}
			}
		}

		public int SuggestedRank
		{
			get
			{
				return this.suggestedRank;
			}
			// There is no change hook here, and FieldVerbCollection sorts only in Add and
			// AddRange, so changing the rank after adding does not move the verb.
			set
			{
				this.suggestedRank = value;
			}
		}

		public IList < Command > CommandList
		{
			get
			{
				return commands;
			}
		}

		public FieldContext Context
		{
			get
			{
				return this.context;
			}
		}

		protected virtual bool DisposeIcon
		{
			get	{	return true; }
		}
		
		public FieldVerbUpdateArgs RequestUpdate()
		{
			return OnUpdate();
		}

		protected virtual void OnNameChanged(string oldValue, string newValue)
		{
		}

		protected virtual void OnEnabledChanged()
		{
		}

		protected virtual void OnVisibleChanged()
		{
		}

		protected virtual void OnImageKeyChanged(string oldValue, string newValue)
		{
		}

		protected virtual void OnToolTipTextChanged(string oldValue, string newValue)
		{
		}

		protected virtual FieldVerbUpdateArgs OnUpdate()
		{
			// The same args object is returned on every call. Its setters flag only differences,
			// and it starts from the defaults true, true and empty, so a null tooltip shows
			// ToolTipChanged on first creation. Flags from later calls add up until Reset is
			// called.
			if(updateArgs == null)
			{
				updateArgs = new FieldVerbUpdateArgs(this, Visible, Enabled, ToolTipText);
			}
			else
			{
				updateArgs.Enabled = Enabled;
				updateArgs.Visible = Visible;
				updateArgs.ToolTip = ToolTipText;
			}

			return updateArgs;
		}
	}
}
