/*
 * When started with the debug-tools flag, adds two Tools menu commands and reports menu items that
 * have no accessor. One command writes the current session's published XML to a chosen file. The
 * other exports a single process's XML to a chosen file. It also copies the image shown in the
 * item viewer, and that image's companion files, next to the XML. It then writes a VBScript that
 * loads the process through COM, runs it on those files and echoes pass or fail after each stage.
 * Initialize must run before AddToolsItems, because both depend on the flag it stores.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Design;
using System.Diagnostics;
using Obnevio.Project.Script;
using Obnevio.Project.Script.UI;

namespace Obnevio.QuickFields;

/// <summary>
/// Provides debugging tools for exporting processes.
/// </summary>
public class DebugAssistance
{
    /// <summary>
    /// Set only by Initialize, and false until then; it gates both the event subscription and the
    /// menu additions, so calling AddToolsItems first adds nothing.
    /// </summary>
    bool showDebugTools;

    /// <summary>
    /// Showing the debugging tools for process test script
    /// </summary>
    /// <param name="commandLine">command line arguments</param>
    internal void Initialize(CommandLineArgs commandLine)
    {
        showDebugTools = commandLine.ShowDebugTools;
        if (showDebugTools)
        {
            // The event is subscribed through the type name, so each call to Initialize with the
            // flag on attaches one more handler and each missing accessor is then reported once
            // per handler.
            LfMenuItem.MenuItemMissingAccessor += LfMenuItem_MenuItemMissingAccessor;
        }
    }

    private void LfMenuItem_MenuItemMissingAccessor(object? sender, EventArgs<LfMenuItem> e)
    {
        // The message names both the item's visible text and its command ID, so an item can be
        // found even when several share the same text.
        Obnevio.BatchProcessor.ComponentModel.OutputMessage message = new Obnevio.BatchProcessor.ComponentModel.OutputMessage(string.Format("Menu item with text: {0}, id: {1} is missing an accessor.", e.Value.Text, e.Value.Command.ID), OutputMessageType.Error);
        // With no process results view the message is dropped; nothing else records it.
        if (BPManager.Instance.ProcessResults != null)
        {
            ((Obnevio.BatchProcessor.ComponentModel.IOutputMessageView)BPManager.Instance.ProcessResults).AddMessage(message);
        }
    }

    internal void AddToolsItems()
    {
        if (showDebugTools)
        {
            // The Tools menu is looked up by its resource name inside the menu named "MainMenu",
            // so the new items are appended after whatever that menu already holds.
            AddToolsItems(BaseProject.MenuSystem.GetMainMenu("MainMenu").Menus[Resources.ToolsMenu_Name]);
        }
    }

    void AddToolsItems(LfMenu menu)
    {
        // Dynamic items are bound straight to the handler methods below; the ampersand marks the
        // access key letter.
        LfMenuItem exportProcessXmlMenu = LfMenuItem.CreateDynamicMenuItem("&Export Process Xml...", ExportProcessXml);
        menu.Items.Add(exportProcessXmlMenu);
        LfMenuItem generateTestMenu = LfMenuItem.CreateDynamicMenuItem("&Generate Process Test Script...", ExportProcessTestScript);
        menu.Items.Add(generateTestMenu);
    }

    private void ExportProcessXml(object? sender, CommandClickedArgs args)
    {
        // Publishes the whole current session rather than one process, and unlike the test-script
        // export it does not remember the last folder.
        using (SaveFileDialog sfd = new SaveFileDialog())
        {
            sfd.AddExtension = true;
            sfd.DefaultExt = ".xml";
            sfd.Filter = "Xml Files(.xml)|*.xml";
            sfd.CheckPathExists = true;
            if (sfd.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
            {
                // WriteAllText replaces any existing file at the chosen path.
                File.WriteAllText(sfd.FileName, Obnevio.BatchProcessor.ComponentModel.BPPublisherHelper.PublishToString(BPManager.Instance.CurrentSession));
            }
        }
    }

    /// <summary>
    /// Folder of the last successful test-script export, kept in memory for this instance only, so
    /// the next save dialog opens there; empty until the first export.
    /// </summary>
    string exportPath = string.Empty;

    private void ExportProcessTestScript(object? sender, CommandClickedArgs args)
    {
        try
        {
            // The target is resolved in order: the command's UserData, then the context-menu
            // context when the click came from a context menu, then the current item; only a
            // ProcessProxy goes further.
            var targetItem = args.UserData as ISessionItem;
            if (targetItem == null && args.EventContext != null && args.EventContext.Source == CommandSource.ContextMenu)
                targetItem = Obnevio.Project.LfContextMenu.Context as ISessionItem;
            if (targetItem == null)
                targetItem = BPManager.Instance.CurrentItem;

            ProcessProxy? process = targetItem as ProcessProxy;

            if (process == null)
            {
                BPManager.ShowErrorBox("Select a process");
                return;
            }

            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.AddExtension = true;
                sfd.DefaultExt = ".xml";
                sfd.Filter = "Xml Files(.xml)|*.xml";
                sfd.CheckPathExists = true;
                if (!string.IsNullOrEmpty(exportPath))
                    sfd.InitialDirectory = exportPath;
                // RestoreDirectory puts the process working directory back after the dialog, so
                // browsing does not change relative paths elsewhere.
                sfd.RestoreDirectory = true;
                if (sfd.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                {
                    // Saved before any file is written, so a later failure still leaves the next
                    // dialog opening in this folder.
                    exportPath = Path.GetDirectoryName(sfd.FileName);
                    string processXml = BPPublisherHelper.PublishToString(process);

                    try { File.Delete(sfd.FileName); }
                    catch (Exception) { }
                    File.WriteAllText(sfd.FileName, processXml);

                    // The script shares the XML's folder and base name, e.g. C:\Tests\invoice.xml
                    // gives C:\Tests\invoice.vbs. The old script is deleted because it is later
                    // opened with FileMode.OpenOrCreate, which does not truncate; a longer old
                    // script would otherwise leave its tail after the new text.
                    string testScriptFilePath = Path.GetDirectoryName(sfd.FileName) + "\\" + Path.GetFileNameWithoutExtension(sfd.FileName) + ".vbs";
                    try { File.Delete(testScriptFilePath); }
                    catch (Exception) { }

                    // Each flag records whether a file really reached the export folder; the
                    // script points at a file only when its flag is set and uses an empty name
                    // otherwise.
                    bool copiedImage = false;
                    string imagePath = string.Empty;

                    bool copiedText = false;
                    string textPath = string.Empty;

                    bool copiedLocation = false;
                    string locPath = string.Empty;

                    bool copiedAnnotation = false;
                    string annPath = string.Empty;

                    // Input files come only from the item viewer's image panel; with no viewer, no
                    // image service, empty details or a missing image file, the script is still
                    // written but runs the process with no files.
                    if (BPManager.Instance.ItemViewer != null)
                    {
                        IImageViewerEx? imageViewEx = BPManager.Instance.ItemViewer.GetPanelService<IImageViewerEx>();
                        if (imageViewEx != null)
                        {
                            ImageDetails imageDetails = imageViewEx.GetImageDetails();
                            if (imageDetails != ImageDetails.Empty && File.Exists(imageDetails.FilePath))
                            {
                                // The image copy takes the export's base name and keeps its own
                                // extension, e.g. D:\scans\page7.tif exported as
                                // C:\Tests\invoice.xml becomes C:\Tests\invoice.tif.
                                imagePath = Path.GetDirectoryName(sfd.FileName) + "\\" + Path.GetFileNameWithoutExtension(sfd.FileName) + Path.GetExtension(imageDetails.FilePath);
                                try
                                {
                                    // Existing files are overwritten. Only IOException is
                                    // swallowed here; any other failure, such as denied access,
                                    // goes to the outer catch and stops the export before the
                                    // script is written.
                                    File.Copy(imageDetails.FilePath, imagePath, true);
                                    copiedImage = true;
                                }
                                catch (IOException)
                                {
                                }
                                // Companion files are looked for only after the image copy
                                // succeeds; they must sit beside the source image with the same
                                // base name, e.g. D:\scans\page7.txt and D:\scans\page7.loc.
                                if (copiedImage)
                                {
                                    string filePathWithoutExtension = Path.GetDirectoryName(imageDetails.FilePath) + "\\" + Path.GetFileNameWithoutExtension(imageDetails.FilePath);

                                    string textPathToCopy = filePathWithoutExtension + ".txt";
                                    bool textExists = File.Exists(textPathToCopy);

                                    string locPathToCopy = filePathWithoutExtension + ".loc";
                                    bool locExists = File.Exists(locPathToCopy);

                                    string annPathToCopy = filePathWithoutExtension + ".qxa";
                                    bool annExists = File.Exists(annPathToCopy);


                                    if (textExists)
                                    {
                                        textPath = Path.GetDirectoryName(sfd.FileName) + "\\" + Path.GetFileNameWithoutExtension(sfd.FileName) + ".txt";
                                        try
                                        {
                                            File.Copy(textPathToCopy, textPath, true);
                                        }
                                        catch (IOException)
                                        {
                                            // A failed copy clears the flag so the script never
                                            // names a file that is not there.
                                            textExists = false;
                                        }
                                    }

                                    if (locExists)
                                    {
                                        locPath = Path.GetDirectoryName(sfd.FileName) + "\\" + Path.GetFileNameWithoutExtension(sfd.FileName) + ".loc";
                                        try
                                        {
                                            File.Copy(locPathToCopy, locPath, true);
                                        }
                                        catch (IOException)
                                        {
                                            locExists = false;
                                        }
                                    }

                                    if (annExists)
                                    {
                                        annPath = Path.GetDirectoryName(sfd.FileName) + "\\" + Path.GetFileNameWithoutExtension(sfd.FileName) + ".bxa";
                                        try
                                        {
                                            File.Copy(annPathToCopy, annPath, true);
                                        }
                                        catch (IOException)
                                        {
                                            annExists = false;
                                        }
                                    }

                                    // The flags are published only after every copy has been
                                    // attempted, so each one reflects the final result for its
                                    // file.
                                    copiedText = textExists;
                                    copiedLocation = locExists;
                                    copiedAnnotation = annExists;
                                }
                            }
                        }
                    }

                    // ASCII encoding turns any non-ASCII character in a file name or ProgId into a
                    // question mark in the script.
                    using (FileStream stream = new FileStream(testScriptFilePath, FileMode.OpenOrCreate))
                    {
                        using (StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.ASCII))
                        {
                            // The generated script keeps running after errors; each stage is
                            // followed by a WriteErrorCheck block that reports and clears Err.
                            writer.WriteLine("On Error Resume Next");
                            writer.WriteLine();
                            writer.WriteLine("Set oShell = CreateObject(\"WScript.Shell\")");
                            writer.WriteLine("Dim directory");
                            // All paths in the script are built from the shell's current
                            // directory, not the script's own folder, so the script must be run
                            // with the export folder as its working directory.
                            writer.WriteLine("directory = oShell.CurrentDirectory");
                            writer.WriteLine();
                            writer.WriteLine();
                            writer.WriteLine("Dim imageFileName1, textFileName1, locFileName1, annFileName1, processXmlFile1");
                            writer.WriteLine("Dim imageFile1, textFile1, locFile1, annFile1");
                            if (copiedImage)
                            {
                                writer.WriteLine("imageFileName1 = directory & \"\\{0}\"", Path.GetFileName(imagePath));
                                writer.WriteLine("Dim copyOfImage1");
                                // The script works on a copy with a _processed suffix, e.g.
                                // invoice_processed.tif, so the exported image stays unchanged and
                                // the run can be repeated; imageFileName1 is switched to this copy
                                // only after the start message is echoed.
                                writer.WriteLine("copyOfImage1 = directory & \"\\{0}\"", Path.GetFileNameWithoutExtension(imagePath) + "_processed" + Path.GetExtension(imagePath));

                                writer.WriteLine("set localsystem1 = CreateObject(\"Scripting.FileSystemObject\")");
                                writer.WriteLine("localsystem1.CopyFile imageFileName1, copyOfImage1");
                            }
                            else
                                writer.WriteLine("imageFileName1 = \"\"");

                            if (copiedText)
                                writer.WriteLine("textFileName1 = directory & \"\\{0}\"", Path.GetFileName(textPath));
                            else
                                writer.WriteLine("textFileName1 = \"\"");

                            if (copiedLocation)
                                writer.WriteLine("locFileName1 = directory & \"\\{0}\"", Path.GetFileName(locPath));
                            else
                                writer.WriteLine("locFileName1 = \"\"");

                            if (copiedAnnotation)
                                writer.WriteLine("annFileName1 = directory & \"\\{0}\"", Path.GetFileName(annPath));
                            else
                                writer.WriteLine("annFileName1 = \"\"");

                            writer.WriteLine("processXmlFile1 = directory & \"\\{0}\"", Path.GetFileName(sfd.FileName));
                            writer.WriteLine();
                            writer.WriteLine("wscript.echo imageFileName1 & \"has started.\"");
                            writer.WriteLine();
                            if (copiedImage)
                                writer.WriteLine("imageFileName1 = copyOfImage1");

                            writer.WriteLine();
                            //Process
                            writer.WriteLine("Set process1 = CreateObject(\"{0}\")", process.ProgId);

                            //Page
                            writer.WriteLine("Set page1 = CreateObject(\"BPObjects81.BPPageEx\")");

                            //Context
                            writer.WriteLine("Set bpcontext1 = CreateObject(\"BPObjects81.BPContext\")");

                            // Reader
                            writer.WriteLine("Set reader1 = CreateObject(\"BPObjects81.BPXMLMarkup.1\")");
                            writer.WriteLine("reader1.OpenFile(processXmlFile1)");

                            writer.WriteLine("process1.LoadProperties(reader1)");
                            writer.WriteLine();
                            // Each input file is attached to the page only when its name is not
                            // empty, which matches the flags set during copying.
                            writer.WriteLine("if imageFileName1 <> \"\" Then");
                            {
                                writer.WriteLine("\tSet imageFile1 = CreateObject(\"BPObjects81.BPImageFile\")");
                                writer.WriteLine("\timageFile1.FileName = imageFileName1");
                                writer.WriteLine("\tpage1.Image = imageFile1");
                            }
                            writer.WriteLine("end if");
                            WriteErrorCheck(writer, "BPObjects81.BPImageFile");

                            writer.WriteLine("if textFileName1 <> \"\" Then");
                            {
                                writer.WriteLine("\tSet textFile1 = CreateObject(\"BPObjects81.BPTextFile\")");
                                writer.WriteLine("\ttextFile1.FileName = textFileName1");
                                writer.WriteLine("\tpage1.Text = textFile1");
                            }
                            writer.WriteLine("end if");
                            WriteErrorCheck(writer, "BPObjects81.BPTextFile");
                            writer.WriteLine();
                            writer.WriteLine("if locFileName1 <> \"\" Then");
                            {
                                writer.WriteLine("\tSet locFile1 = CreateObject(\"BPObjects81.BPLocFile\")");
                                writer.WriteLine("\tlocFile1.FileName = locFileName1");
                                writer.WriteLine("\tpage1.Locations = locFile1");
                            }
                            writer.WriteLine("end if");
                            WriteErrorCheck(writer, "BPObjects81.BPLocFile");
                            writer.WriteLine();

                            writer.WriteLine("if annFileName1 <> \"\" Then");
                            {
                                writer.WriteLine("\tSet annFile1 = CreateObject(\"BPObjects81.BPAnnotationFile\")");
                                writer.WriteLine("\tannFile1.FileName = annFileName1");
                                writer.WriteLine("\tpage1.Annotations = annFile1");
                            }
                            writer.WriteLine("end if");
                            WriteErrorCheck(writer, "BPObjects81.BPAnnotationFile");
                            writer.WriteLine();

                            //Context
                            writer.WriteLine("bpcontext1.Page = page1");

                            //Process file
                            writer.WriteLine("process1.Process(bpcontext1)");
                            WriteErrorCheck(writer, "Applying the process");

                            // The image object's FileName is the _processed copy, so saving writes
                            // the processed result there.
                            writer.WriteLine("if not imageFile1 is Nothing then");
                            writer.WriteLine("imageFile1.SaveImage()");
                            writer.WriteLine("end if");

                            writer.WriteLine();

                            writer.WriteLine("wscript.echo imageFileName1 & \" has finished.\"");
                        }
                    }

                    // Opens Explorer with the new script selected; when explorer.exe is not found
                    // in the Windows folder this step is skipped without any message.
                    string explorerPath = Path.Combine(Environment.ExpandEnvironmentVariables("%WinDir%"), "explorer.exe");
                    if (File.Exists(explorerPath))
                    {
                        string argumentString = string.Format("/select,\"{0}\"", testScriptFilePath);
                        Process.Start(explorerPath, argumentString);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure not handled above is shown in an error box; files already written stay
            // in place.
            BPManager.ShowErrorBox(ex.Message);
        }
    }

    /// <summary>
    /// Emits one VBScript block that echoes whether the named stage passed or failed, with Err's
    /// number, description and source on failure. It then clears Err, so the next check reports
    /// only errors raised after this one.
    /// </summary>
    private void WriteErrorCheck(StreamWriter sw, string objectName)
    {
        sw.WriteLine();
        sw.WriteLine("IF err.Number > 0 Then");
        sw.WriteLine("wscript.echo \"{0} has failed.\"", objectName);
        sw.WriteLine("wscript.echo Err.Number");
        sw.WriteLine("wscript.echo Err.Description");
        sw.WriteLine("wscript.echo Err.Source");
        sw.WriteLine("Else");
        sw.WriteLine("wscript.echo \"{0} has passed.\"", objectName);
        sw.WriteLine("End If");
        sw.WriteLine("Err.Clear");
        sw.WriteLine();
    }
}
