/*
 * Builds the standard toolbar with the ID "Toolbar.Standard", a display name taken from resources
 * and stretching turned on. After the base class's items, it adds command IDs in groups: scanning
 * and storing, template change, editing with local and global undo, file commands, view toggles
 * and slide show. Each of the first five groups ends with a named separator.
 */
using System;
using Obnevio.ComponentModel;

namespace Obnevio.QuickFields;

/// <summary>
/// Standard toolbar
/// </summary>
[Sortable(10)]
public class StandardToolbar : QFToolbar
{
    /// <summary>
    /// Initializes a new instance of the StandardToolbar class with default values
    /// </summary>
    public StandardToolbar() : base("Toolbar.Standard")
    {
        this.Name = Resources.StandardToolbar_Name;
        this.Stretch = true;
    }

    protected override void ConstructItems()
    {
        // The base items are built first, so everything below is appended after them.
        base.ConstructItems();

        this.Items.Add("Scan.Start");
        this.Items.Add("Scan.Stop");
        this.Items.Add("Scan.Rescan");
        this.Items.Add("Scan.Resume");
        this.Items.Add("Action.StoreAll");
        this.Items.AddSeparator("Scan.Separator");

        this.Items.Add("Action.ChangeTemplate");
        this.Items.AddSeparator("Separator1");

        this.Items.Add("Edit.Cut");
        this.Items.Add("Edit.Copy");
        this.Items.Add("Edit.Paste");
        this.Items.Add("Edit.Delete");
        this.Items.Add("Edit.Rename");
        this.Items.Add("Edit.Undo");
        this.Items.Add("Edit.Redo");
        this.Items.Add("Edit.Undo.Global");
        this.Items.Add("Edit.Redo.Global");
        this.Items.AddSeparator("Edit.Separator");

        this.Items.Add("File.New");
        this.Items.Add("File.Save");
        this.Items.Add("File.Import");
        this.Items.Add("File.Export");
        this.Items.AddSeparator("File.Separator");

        // Only the View commands pass true as a second argument.
        this.Items.Add("View.Session", true);
        this.Items.Add("View.Revision", true);
        this.Items.Add("View.Properties", true);
        this.Items.Add("View.Thumbnails", true);
        this.Items.Add("View.ProcessResults", true);
        this.Items.Add("View.Output", true);
        this.Items.Add("View.FindDocuments", true);
        this.Items.AddSeparator("View.Separator");


        // The slide show group comes last, with no separator after it.
        this.Items.Add("SlideShowStart");
        this.Items.Add("SlideShowEnd");
        this.Items.Add("SlideShowOptions");

    }

}
