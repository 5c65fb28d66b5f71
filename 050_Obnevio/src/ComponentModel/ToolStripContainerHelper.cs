/*
 * Finds, moves, removes and persists ToolStrips across the four edge panels of a
 * ToolStripContainer. Lookups scan each panel's direct child controls, match by Name and return
 * the first hit. Saving writes each known toolbar's name, visibility and, when the strip is found,
 * its panel and location as XML. Loading reads that back, applies the visibility and pulls every
 * matched strip out of the container. It then re-joins them in sorted order, so strips already
 * placed can push later ones sideways. Toolbars are matched to dictionary keys by LfToolbar.Name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.Project;


namespace Obnevio.ComponentModel
{
	public static class ToolStripContainerHelper
	{
		/// <summary>
		/// Panels are searched Top, Bottom, Left, Right, and the name comparison is ordinal and
		/// case-sensitive; returns null when nothing matches.
		/// </summary>
		public static ToolStrip GetToolStrip(ToolStripContainer container, string name)
		{
			foreach (ToolStrip tool in ToolStripContainerHelper.GetToolStrips(container))
			{
				if (tool.Name == name)
				{
					return tool;
				}
			}
			return null;
		}

        public static void SetToolStripLocation(ToolStripContainer container, string name, LfToolbarLocation location)
        {
            ToolStrip toolStrip = GetToolStrip(container, name);
            if (toolStrip != null)
            {
                SetToolStripLocation(container, toolStrip, location);
            }
        }


		/// <summary>
		/// A strip already in the target panel only has Left and Top changed; otherwise Join places
		/// it in that panel at the given point. Position values outside the four cases do nothing.
		/// </summary>
		public static void SetToolStripLocation(ToolStripContainer container, ToolStrip toolStrip, LfToolbarLocation location)
		{
			switch (location.Position)
			{
				case LfToolbarPosition.Top:
					if (container.TopToolStripPanel.Contains(toolStrip))
					{
						toolStrip.Left = location.X;
                        toolStrip.Top = location.Y;
					}
					else
					{
						container.TopToolStripPanel.Join(toolStrip, location.X, location.Y);
                    }
					break;
				case LfToolbarPosition.Left:
					if (container.LeftToolStripPanel.Contains(toolStrip))
					{
						toolStrip.Left = location.X;
                        toolStrip.Top = location.Y;
					}
					else
					{
						container.LeftToolStripPanel.Join(toolStrip, location.X, location.Y);
                    }
					break;
				case LfToolbarPosition.Right:
					if (container.RightToolStripPanel.Contains(toolStrip))
					{
						toolStrip.Left = location.X;
                        toolStrip.Top = location.Y;
					}
					else
					{
						container.RightToolStripPanel.Join(toolStrip, location.X, location.Y);
                    }
					break;
				case LfToolbarPosition.Bottom:
					if (container.BottomToolStripPanel.Contains(toolStrip))
					{
						toolStrip.Left = location.X;
                        toolStrip.Top = location.Y;
					}
					else
					{
						container.BottomToolStripPanel.Join(toolStrip, location.X, location.Y);
                    }
					break;
			}
		}

        public static LfToolbarLocation GetToolStripLocation(ToolStripContainer container, string name)
        {
            ToolStrip toolStrip = GetToolStrip(container, name);
            if (toolStrip != null)
            {
                return GetToolStripLocation(container, toolStrip);
            }
            return null;
        }
		/// <summary>
		/// toolStrip.Location is relative to its panel, and a strip found in no panel is reported
		/// as Top.
		/// </summary>
		public static LfToolbarLocation GetToolStripLocation(ToolStripContainer container, ToolStrip toolStrip)
		{
			LfToolbarPosition position = GetToolStripPosition(container, toolStrip);
			return new LfToolbarLocation(toolStrip.Location, position);
		}

		private static LfToolbarPosition GetToolStripPosition(ToolStripContainer container, string name)
		{
			ToolStrip toolStrip = GetToolStrip(container, name);
			if (toolStrip != null)
			{
				return GetToolStripPosition(container, toolStrip);
			}
			return LfToolbarPosition.Top;
		}

		/// <summary>
		/// Checks Top, Bottom, Left, Right, in that order.
		/// </summary>
		private static LfToolbarPosition GetToolStripPosition(ToolStripContainer container, ToolStrip toolStrip)
		{
			if (toolStrip == null)
			{
				throw new ArgumentNullException("toolStrip");
			}
			if (container.TopToolStripPanel.Contains(toolStrip))
			{
				return LfToolbarPosition.Top;
			}
			else if (container.BottomToolStripPanel.Contains(toolStrip))
			{
				return LfToolbarPosition.Bottom;
			}
			else if (container.LeftToolStripPanel.Contains(toolStrip))
			{
				return LfToolbarPosition.Left;
			}
			else if (container.RightToolStripPanel.Contains(toolStrip))
			{
				return LfToolbarPosition.Right;
			}
			return LfToolbarPosition.Top;
		}

		/// <summary>
		/// Non-ToolStrip children are skipped. The returned list is a fresh snapshot, so later
		/// panel changes do not alter it.
		/// </summary>
		public static List<ToolStrip> GetToolStrips(ToolStripContainer container)
		{
			List<ToolStrip> toolStrips = new List<ToolStrip>();
			foreach (Control control in container.TopToolStripPanel.Controls)
			{
				if (control is ToolStrip)
				{
					toolStrips.Add((ToolStrip)control);
				}
			}
			foreach (Control control in container.BottomToolStripPanel.Controls)
			{
				if (control is ToolStrip)
				{
					toolStrips.Add((ToolStrip)control);
				}
			}
			foreach (Control control in container.LeftToolStripPanel.Controls)
			{
				if (control is ToolStrip)
				{
					toolStrips.Add((ToolStrip)control);
				}
			}
			foreach (Control control in container.RightToolStripPanel.Controls)
			{
				if (control is ToolStrip)
				{
					toolStrips.Add((ToolStrip)control);
				}
			}
			return toolStrips;
		}


		/// <summary>
		/// Every dictionary entry gets a Toolbar element, even when no strip has its name. That
		/// element then has only Name and Visible and no child, and DeserializeToolbarPositions
		/// steps over it. Visible is written as "True" or "False", which bool.Parse reads back.
		/// </summary>
		public static void SerializeToolbarPositions(XmlWriter writer, ToolStripContainer container, IDictionary<string,LfToolbar> toolbars)
		{
			
			writer.WriteStartElement("Toolbars");
            foreach (KeyValuePair<string, LfToolbar> de in toolbars)
			{
                LfToolbarLocation toolStripLocation = ToolStripContainerHelper.GetToolStripLocation(container, de.Value.Name);
				writer.WriteStartElement("Toolbar");
                writer.WriteAttributeString("Name", de.Value.Name);
                writer.WriteAttributeString("Visible", de.Value.Visible.ToString());
				if (toolStripLocation != null)
				{
					LfToolbarLocation.WritePosition(writer, toolStripLocation);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		public static void DeserializeToolbarPositions(XmlReader reader, ToolStripContainer container, IDictionary<string, LfToolbar> toolbars)
		{
			reader.ReadStartElement("Toolbars");
			List<LfToolbarLocation> toolbarLacations = new List<LfToolbarLocation>();
			while (reader.IsStartElement("Toolbar"))
			{
				string toolbarName = reader.GetAttribute("Name");
				// A missing Visible attribute makes bool.Parse throw.
				bool visible = bool.Parse(reader.GetAttribute("Visible"));
				LfToolbarLocation location = null;
				if (!reader.IsEmptyElement)
				{
					reader.ReadStartElement("Toolbar");
					location = LfToolbarLocation.ReadPosition(reader);
					// Maps the saved name back to its dictionary key. If no entry has that name,
					// both the location and its visibility are dropped.
					foreach (KeyValuePair<string, LfToolbar> de in toolbars)
					{
						if (de.Value.Name == toolbarName)
						{
							location.Id = de.Key;
							toolbarLacations.Add(location);
							de.Value.Visible = visible;
							break;
						}
					}
					reader.ReadEndElement();
				}
				else
				{
					// An empty element carries no location, so its Visible value is not applied
					// either.
					reader.Read();
				}
			}
			reader.ReadEndElement();
			toolbarLacations.Sort(LfToolbarLocation.Compare);
			List<ToolStrip> toolStrips = GetToolStrips(container);

			// All matched strips are removed before any is placed, so the overlap test below sees
			// only strips already re-placed or strips with no saved location. If two saved entries
			// resolve to the same key, Add throws ArgumentException.
			Dictionary<string, ToolStrip> toolStripLocations = new Dictionary<string, ToolStrip>();
			foreach (LfToolbarLocation location in toolbarLacations)
			{
				if (toolbars.ContainsKey(location.Id))
				{
					ToolStrip toolStrip = ToolStripContainerHelper.GetToolStrip(container, toolbars[location.Id].Name);
					if (toolStrip != null)
					{
						// key off of the ID here so the localization continues to work
						toolStripLocations.Add(location.Id, toolStrip);
						ToolStripContainerHelper.RemoveToolStrip(container, toolStrip);
					}
				}
			}

			foreach (LfToolbarLocation location in toolbarLacations)
			{
				if (toolStripLocations.ContainsKey(location.Id) && toolStripLocations[location.Id] != null)
				{
					ToolStrip toolStrip = toolStripLocations[location.Id];
					// If a strip still in the container covers the saved point, X moves to that
					// strip's Right edge, so the new strip joins beside it. When several cover it,
					// the last in GetToolStrips order wins. Example: saved point (10,0) and a
					// strip with bounds (0,0,120,25) give X = 120.
					foreach (ToolStrip t in GetToolStrips(container))
					{
						if (t.Bounds.Contains(location.Location))
						{
							location.X = t.Right;
						}
					}
					ToolStripContainerHelper.SetToolStripLocation(container, toolStrip, location);
					toolStrips.Remove(toolStrip);
				}
			}
			if (container.RightToLeft == RightToLeft.Yes)
			{
				foreach (KeyValuePair<string,ToolStrip> toolStrip in toolStripLocations)
				{
                    ToolStrip ts = toolStrip.Value;
                    if (toolStrips.Contains(ts))
					{
                        LfToolbarLocation newlocation;
                        newlocation = new LfToolbarLocation(new Point(int.MaxValue, int.MaxValue), LfToolbarPosition.Top);
                        ToolStripContainerHelper.SetToolStripLocation(container, ts, newlocation);
                        toolStrips.Remove( ts);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns false when no strip has that name.
		/// </summary>
		public static bool RemoveToolStrip(ToolStripContainer container, string name)
		{
			ToolStrip tb = ToolStripContainerHelper.GetToolStrip(container, name);
			if (tb != null)
			{
				return ToolStripContainerHelper.RemoveToolStrip(container, tb);
			}
			return false;
		}

		/// <summary>
		/// Panels are checked Top, Left, Right, Bottom, and only the first one holding the strip is
		/// changed; returns false if the strip is in none of them.
		/// </summary>
		public static bool RemoveToolStrip(ToolStripContainer container, ToolStrip toolStrip)
		{
			if (container.TopToolStripPanel.Contains(toolStrip))
			{
				container.TopToolStripPanel.Controls.Remove(toolStrip);
				return true;
			}
			else if (container.LeftToolStripPanel.Contains(toolStrip))
			{
				container.LeftToolStripPanel.Controls.Remove(toolStrip);
				return true;
			}
			else if (container.RightToolStripPanel.Contains(toolStrip))
			{
				container.RightToolStripPanel.Controls.Remove(toolStrip);
				return true;
			}
			else if (container.BottomToolStripPanel.Contains(toolStrip))
			{
				container.BottomToolStripPanel.Controls.Remove(toolStrip);
				return true;
			}
			return false;
		}

	}
}
