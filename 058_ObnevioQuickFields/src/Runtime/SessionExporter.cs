/*
 * Packs the current session and optional interface settings into a zip archive, and unpacks such
 * an archive into a new session. Both directions stage files in a random folder under the temp
 * path and use a COM zip archive object. Export writes Session.qfx, session variables, stamp
 * images and, by the QFSettings export flags, keys, layout, toolbar and global settings files.
 * Import applies each part only when its file exists and, for settings, the matching import flag
 * is set. stamplocs.xml maps each original stamp path to its archive name so that imported stamps
 * can be repointed.
 */
using System;
using System.Collections.Generic;
using BPINTERFACES81Lib;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using Obnevio.BatchProcessor;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel;

namespace Obnevio.QuickFields.Runtime
{
    public class SessionExporter
    {
        /// <summary>
        /// Returns false when needLock is set and the lock refuses, or when a step outside the
        /// per-part handlers throws. Otherwise it returns true, even if some optional parts failed
        /// and were only reported.
        /// </summary>
        public bool ImportSession(string path, bool needLock)
        {
            // The lock is disposed when control leaves this block, on every return path.
            using (BPManager.OpenSessionLock openLock = BPManager.Instance.RequestOpenSessionLock())
            {
                try
                {
                    if (needLock && (!openLock.CanOpenSession))
                    {
                        return false;
                    }

                    IBPZipArchive zipper = (IBPZipArchive)Activator.CreateInstance(LicensedCOMBuilder.GetTypeFromProgID("BPObjects81.BPZipArchive"));
                    zipper.OpenArchiveFromFile(path, true);
                    // Path.GetTempPath ends with a separator, so this is a fresh folder path
                    // ending in one. Files are then addressed by concatenation, e.g. tempDir +
                    // "Session.qfx".
                    string tempDir = Path.GetTempPath() + Path.GetRandomFileName() + Path.DirectorySeparatorChar;
                    Directory.CreateDirectory(tempDir);
                    zipper.ExtractAll(tempDir);
                    
                    // create a new session using the extracted file
                    Dictionary<string, object> initOptions = new Dictionary<string, object>();
                    // A new Guid is supplied on each import, so importing the same archive twice
                    // passes different session ids.
                    initOptions["SessionId"] = Guid.NewGuid();
                    // The session must be open before the steps below, since scheduling, session
                    // variables and stamp fixups all act on the current session.
                    BPManager.Instance.OpenNewSession(tempDir + "Session.qfx", initOptions);

                    // set up the session settings
                    QFSession session = BPManager.Instance.CurrentSession as QFSession;
                    session.IsSessionImported = true;
                    session.IsModified = true;
                    // A scheduled task is created only when the imported schedule settings say
                    // documents are sent on a schedule.
                    if (session != null && session.ScheduleSettings != null && session.ScheduleSettings.SendDocuments == QFSettings.SendDocumentsSetting.Scheduled)
                    {
                        session.ScheduleSettings.CreateScheduledTask();
                    }

                    // import keyboard shortcut settings
					if (QFSettings.Current.ImportShortcuts && System.IO.File.Exists(tempDir + "keys.xml"))
                    {
                        using (XmlTextReader tr = new XmlTextReader(tempDir + "keys.xml"))
                        {
                            try
                            {
                                tr.WhitespaceHandling = WhitespaceHandling.None;
                                tr.DtdProcessing = DtdProcessing.Prohibit;
                                // Skips the XML declaration and other leading nodes so the loader
                                // starts on the root element.
                                while (tr.NodeType != XmlNodeType.Element)
                                {
                                    tr.Read();
                                }
                                // Hot keys are loaded into the settings first, then
                                // LoadCommandKeys pushes them into the command key maps, so this
                                // order matters.
                                BPManager.Instance.Settings.CustomHotKeys.Load(tr, new Version(), BPManager.Instance);
                                LoadCommandKeys();
                            }
                            catch (Exception ex)
                            {
                                BaseProject.ShowErrorMessage(ex, true);
                                BPManager.ShowErrorBox(ex.Message);
                            }
                        }
                    }

                    // import menu pane settings
					if (QFSettings.Current.ImportPanes && System.IO.File.Exists(tempDir + "layout.xml"))
                    {
                        try
                        {
                            // The pane layout is loaded from the file path directly rather than
                            // through a reader.
                            BPManager.Instance.MainForm.LoadWindowLayout(tempDir + "layout.xml");
                        }
                        catch (Exception ex)
                        {
                            BaseProject.ShowErrorMessage(ex, true);
                            BPManager.ShowErrorBox(ex.Message);
                        }
                    }

                    // import toolbar positions (old format)
					if (QFSettings.Current.ImportToolbars && System.IO.File.Exists(tempDir + "toolbars.xml"))
                    {
                        // Old and new toolbar formats are handled independently. When both files
                        // exist and toolbars are imported, both are applied, the old one first.
                        using (XmlTextReader tr = new XmlTextReader(tempDir + "toolbars.xml"))
                        {
                            try
                            {   
                                tr.WhitespaceHandling = WhitespaceHandling.None;
                                tr.DtdProcessing = DtdProcessing.Prohibit;
                                while (tr.NodeType != XmlNodeType.Element)
                                {
                                    tr.Read();
                                }
                                Obnevio.ComponentModel.ToolStripContainerHelper.DeserializeToolbarPositions(tr, BPManager.Instance.MainForm.ToolStripContainer, BPManager.Instance.Toolbars);
                            }
                            catch (Exception ex)
                            {
                                BaseProject.ShowErrorMessage(ex, true);
                                BPManager.ShowErrorBox(ex.Message);
                            }
                        }
                    }

                    // import toolbar positions (new format)
					if (QFSettings.Current.ImportToolbars && System.IO.File.Exists(tempDir + "toolbars2.xml"))
                    {   
                        using (XmlTextReader tr = new XmlTextReader(tempDir + "toolbars2.xml"))
                        {
                            tr.WhitespaceHandling = WhitespaceHandling.None;
                            tr.DtdProcessing = DtdProcessing.Prohibit;
                            while (tr.NodeType != XmlNodeType.Element)
                            {
                                tr.Read();
                            }
                            // Steps past the Toolbars root element written by ExportSession to the
                            // first per-toolbar element.
                            tr.Read(); // move to the next node

                            // All toolbars read in turn from one reader, so each toolbar with a
                            // layout consumes the next element. This relies on the toolbars
                            // enumerating in the same order as when ExportSession wrote them.
                            foreach (KeyValuePair<string, LfToolbar> toolbar in BPManager.Instance.Toolbars)
                            {
                                // A failure is reported for that toolbar alone and the loop moves
                                // on to the next.
                                try
                                {
                                    if (BPManager.Instance.LayoutManager.HasLayout(toolbar.Key))
                                    {
                                        toolbar.Value.Load(tr);
                                        toolbar.Value.IdleUpdateToolbar(); // force a refresh on the toolbar
                                    }
                                }
                                catch (Exception ex)
                                {
                                    BaseProject.ShowErrorMessage(ex, true);
                                    BPManager.ShowErrorBox(ex.Message);
                                }
                            }
                        }
                    }

                    // import global settings file
					if (QFSettings.Current.ImportGlobals && System.IO.File.Exists(tempDir + "\\globalsettings.xml"))
                    {
                        // save a copy of some global settings
                        bool saveSettingsFlag = QFSettings.Current.ImportGlobals;
                        // LoadApplicationSettings also carries these import and export flags. They
                        // are captured here and written back afterwards so the local choices
                        // survive the import.
                        bool savePanesFlag = QFSettings.Current.ImportPanes;
                        bool saveShortcutsFlag = QFSettings.Current.ImportShortcuts;
                        bool saveToolbarsFlag = QFSettings.Current.ImportToolbars;
                        bool saveExportSettingsFlag = QFSettings.Current.ExportGlobals;
                        bool saveExportPanesFlag = QFSettings.Current.ExportPanes;
                        bool saveExportShortcutsFlag = QFSettings.Current.ExportShortcuts;
                        bool saveExportToolbarsFlag = QFSettings.Current.ExportToolbars;
                        // The scanning server, its security settings and its is-set flag are kept
                        // too, so an imported globals file leaves the local server configuration
                        // in place.
                        string saveScanningServer = QFSettings.Current.QFSOServer;
                        QFSSecuritySettings saveScanningSecurity = QFSettings.Current.QFSOSecuritySetting;
                        bool saveScanningIsSet = QFSettings.Current.IsQFSOServerSet;
                        
                        using (XmlTextReader tr = new XmlTextReader(tempDir + "\\globalsettings.xml"))
                        {
                            tr.WhitespaceHandling = WhitespaceHandling.None;
                            tr.DtdProcessing = DtdProcessing.Prohibit;
                            // global settings
                            while (tr.NodeType != XmlNodeType.Element)
                            {
                                tr.Read();
                            }
                            try
                            {
                                // Loads the archive's global settings, including the values
                                // captured above, which the restore below puts back.
                                QFSettings.Current.LoadApplicationSettings(tr, new Version());
                            }
                            catch (Exception ex)
                            {
                                BaseProject.ShowErrorMessage(ex, true);
                                BPManager.ShowErrorBox(ex.Message);
                            }
                        }

                        // restore the global setting copies afterwards
                        QFSettings.Current.ImportGlobals = saveSettingsFlag;
                        QFSettings.Current.ImportPanes = savePanesFlag;
                        QFSettings.Current.ImportShortcuts = saveShortcutsFlag;
                        QFSettings.Current.ImportToolbars = saveToolbarsFlag;
                        QFSettings.Current.ExportGlobals = saveExportSettingsFlag;
                        QFSettings.Current.ExportPanes = saveExportPanesFlag;
                        QFSettings.Current.ExportShortcuts = saveExportShortcutsFlag;
                        QFSettings.Current.ExportToolbars = saveExportToolbarsFlag;
                        QFSettings.Current.QFSOServer = saveScanningServer;
                        // The security settings are restored field by field onto the current
                        // settings object.
                        QFSettings.Current.QFSOSecuritySetting.Type = saveScanningSecurity.Type;
                        QFSettings.Current.QFSOSecuritySetting.Scheme = saveScanningSecurity.Scheme;
                        QFSettings.Current.QFSOSecuritySetting.UserName = saveScanningSecurity.UserName;
                        QFSettings.Current.QFSOSecuritySetting.Password = saveScanningSecurity.Password;
                        QFSettings.Current.IsQFSOServerSet = saveScanningIsSet;
                    }
                    
                    // load state variables
					if (System.IO.File.Exists(tempDir + "\\sessionvars.xml"))
                    {
                        try
                        {
                            // Runs after the new session is open, so the variables go to its
                            // session processor.
                            QFManager.Instance.SessionProcessor.SessionVariables.Load(tempDir + "sessionvars.xml");
                        }
                        catch (Exception ex)
                        {
                            BaseProject.ShowErrorMessage(ex, true);
                            BPManager.ShowErrorBox(ex.Message);
                        }
                    }

                    // load saved stamps
					if (System.IO.File.Exists(tempDir + "\\stamplocs.xml"))
					{
						try
						{
							// The tick count gives each import its own subfolder, under the common
							// application data folder and the current session's id.
							string time = DateTime.Now.Ticks.ToString();
							string graphicsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/Obnevio/Quick Fields/Imported Stamps/" + QFManager.CurrentSession.SessionId.ToString() + "/" + time + "/";
							Directory.CreateDirectory(graphicsPath);
							Dictionary<string, string> mapper = new Dictionary<string, string>();

							// read the stamp locations file
							using (XmlTextReader tr = new XmlTextReader(tempDir + "\\stamplocs.xml"))
							{
								tr.WhitespaceHandling = WhitespaceHandling.None;
								tr.DtdProcessing = DtdProcessing.Prohibit;
								while (tr.NodeType != XmlNodeType.Element)
								{
									tr.Read();
								}
								// Expected shape: a StampLocations root holding Location elements,
								// each with Old then New. The loop stops on the first node not
								// named Location, such as the closing root tag.
								tr.ReadStartElement("StampLocations");
								while (tr.Name == "Location")
								{
									// Moves from the Location start tag onto Old. ReadEndElement
									// below consumes the closing Location tag so the next pass
									// starts on the next Location.
									tr.Read();
									string oldPath = tr.ReadElementString("Old");
									string newPath = tr.ReadElementString("New");
									tr.ReadEndElement();
									// New must resolve inside both the staging folder and the
									// stamp folder, and must exist in staging. For example
									// "logo.png" passes, while "..\logo.png" or an absolute path
									// resolves outside, so that entry is skipped and references to
									// its Old path stay unchanged.
									if (IsInsideFolder(tempDir, newPath) && IsInsideFolder(graphicsPath, newPath) && System.IO.File.Exists(tempDir + "\\" + newPath))
									{
										System.IO.File.Move(tempDir + "\\" + newPath, graphicsPath + newPath);
										// A repeated Old value makes Add throw. That ends the
										// stamp step through the catch below, after the files
										// already moved.
										mapper.Add(oldPath, graphicsPath + newPath);
									}
								}
							}

							// fix references to stamps
							foreach (Obnevio.BatchProcessor.ComponentModel.ProcessProxy proxy in QFManager.CurrentSession.PreProcessing)
							{
								// Proxies are matched by runtime type name. Session pre-processing
								// uses the unpaged stamp proxy, while document classes below use
								// the paged one, matching ExportSession.
								if (proxy.GetType().Name == "PermanentStampProcessProxy")
								{
									Obnevio.BatchProcessor.ComponentModel.StampTypeInfo stamp = proxy.GetProperty("StampType") as Obnevio.BatchProcessor.ComponentModel.StampTypeInfo;
									// Only stamps whose path was exported and accepted above are
									// repointed to the moved file.
									if (mapper.ContainsKey(stamp.ImageLocation))
									{
										stamp.ImageLocation = mapper[stamp.ImageLocation];
									}
								}
							}

							foreach (Obnevio.BatchProcessor.ComponentModel.DocumentClass dClass in QFManager.CurrentSession.ClassManager)
							{
								foreach (Obnevio.BatchProcessor.ComponentModel.ProcessProxy proxy in dClass.ImageProcesses)
								{
									if (proxy.GetType().Name == "PermanentStampPagedProcessProxy")
									{
										Obnevio.BatchProcessor.ComponentModel.StampTypeInfo stamp = proxy.GetProperty("StampType") as Obnevio.BatchProcessor.ComponentModel.StampTypeInfo;
										if (mapper.ContainsKey(stamp.ImageLocation))
										{
											stamp.ImageLocation = mapper[stamp.ImageLocation];
										}
									}
								}
								foreach (Obnevio.BatchProcessor.ComponentModel.ProcessProxy proxy in dClass.PostProcesses)
								{
									if (proxy.GetType().Name == "PermanentStampPagedProcessProxy")
									{
										Obnevio.BatchProcessor.ComponentModel.StampTypeInfo stamp = proxy.GetProperty("StampType") as Obnevio.BatchProcessor.ComponentModel.StampTypeInfo;
										if (mapper.ContainsKey(stamp.ImageLocation))
										{
											stamp.ImageLocation = mapper[stamp.ImageLocation];
										}
									}
								}
							}
						}
						catch (Exception ex)
						{
							BaseProject.ShowErrorMessage(ex, true);
							BPManager.ShowErrorBox(ex.Message);
						}
					}
                }
                catch (Exception ex)
                {
                    // Outer failures, such as an unreadable archive or a session that does not
                    // open, are reported. One reference to the open-session lock is released and
                    // false is returned.
                    BaseProject.ShowErrorMessage(ex, true);
                    BPManager.ShowErrorBox(ex.Message);
                    BPManager.Instance.ReleaseRefToOpenSessionLock();
                    return false;
                }
            }

            // everything was successful
            return true;
        }

        /// <summary>
        /// Returns nothing. Any exception is logged and shown here and does not reach the caller.
        /// </summary>
        public void ExportSession(string path)
        {
            try
            {
                // open zip archive we're exporting to
                IBPZipArchive zipper = (IBPZipArchive)Activator.CreateInstance(LicensedCOMBuilder.GetTypeFromProgID("BPObjects81.BPZipArchive"));
                zipper.OpenArchiveFromFile(path, false);

                // create a temporary working directory for exporting
                string tempDir = Path.GetTempPath() + Path.GetRandomFileName() + "\\";
                Directory.CreateDirectory(tempDir);

                // export the session
                string sessionFile = tempDir + "Session.qfx";
                // Saved with the Export save type, under the file name that ImportSession opens.
                QFSaveSessionOptions saveOptions = new QFSaveSessionOptions(QFSaveSessionOptions.SaveType.Export);
                BPManager.Instance.SaveSession(QFManager.CurrentSession, sessionFile, saveOptions, false);

                // save the session to the zip
                zipper.AddFile(sessionFile);
                
                // export keyboard shortcuts settings
				if (QFSettings.Current.ExportShortcuts)
                {
                    // Written only when the export flag is set. ImportSession reads it back only
                    // when its own import flag is set.
                    using (StreamWriter sw = new StreamWriter(tempDir + "\\keys.xml"))
                    {
                        ((QFApplication)Obnevio.BatchProcessor.Runtime.BPApplication.Instance).SaveKeySettings();
                        // Each XmlWriter is closed before its StreamWriter, so buffered XML
                        // reaches the file before the file is added to the archive.
                        XmlWriter tw = XmlWriter.Create(sw);
                        BaseProject.Settings.CustomHotKeys.Save(tw, BPManager.Instance);
                        tw.Close();
                        sw.Close();
                    }
                    zipper.AddFile(tempDir + "\\keys.xml");
                }

                // export pane layout settings
				if (QFSettings.Current.ExportPanes)
                {
                    BPManager.Instance.MainForm.SaveWindowLayout(tempDir + "\\layout.xml");
                    zipper.AddFile(tempDir + "\\layout.xml");
                }

                // export toolbar positions (old format)
				if (QFSettings.Current.ExportToolbars)
                {
                    using (StreamWriter sw = new StreamWriter(tempDir + "\\toolbars.xml"))
                    {
                        XmlWriter tw = XmlWriter.Create(sw);
                        Obnevio.ComponentModel.ToolStripContainerHelper.SerializeToolbarPositions(tw, BPManager.Instance.MainForm.ToolStripContainer, BPManager.Instance.Toolbars);
                        tw.Close();
                        sw.Close();                        
                    }
                    zipper.AddFile(tempDir + "\\toolbars.xml");

                    // The new format wraps every toolbar's own serialisation in one Toolbars root,
                    // in dictionary enumeration order. ImportSession skips that root and reads the
                    // toolbars back in order.
                    using (StreamWriter sw = new StreamWriter(tempDir + "\\toolbars2.xml"))
                    {
                        XmlWriter tw = XmlWriter.Create(sw);
                        tw.WriteStartElement("Toolbars");
                        foreach (KeyValuePair<string, LfToolbar> toolbar in BPManager.Instance.Toolbars)
                        {
                            toolbar.Value.SaveWithWrapper(tw);
                        }
                        tw.WriteEndElement();
                        tw.Close();
                        sw.Close(); 
                    }
                    zipper.AddFile(tempDir + "\\toolbars2.xml");
                }

                // export state variable settings
                QFManager.Instance.SessionProcessor.SessionVariables.Save(tempDir + "\\sessionvars.xml", true);
                zipper.AddFile(tempDir + "\\sessionvars.xml");

                // export global settings
				if (QFSettings.Current.ExportGlobals)
                {
                    using (StreamWriter sw = new StreamWriter(tempDir + "\\globalsettings.xml"))
                    {
                        XmlWriter tw = XmlWriter.Create(sw);
                        QFSettings.Current.SaveApplicationSettings(tw);
                        tw.Close();
                        sw.Close();
                    }
                    
                    zipper.AddFile(tempDir + "\\globalsettings.xml");
                }

                // export stamps
                Dictionary<string, string> pathMap = new Dictionary<string, string>();
                // Uses the same proxy selection as ImportSession: unpaged stamps in
                // pre-processing, and paged stamps in each document class's image and post
                // processes.
                foreach (Obnevio.BatchProcessor.ComponentModel.ProcessProxy proxy in QFManager.CurrentSession.PreProcessing)
                {
                    if (proxy.GetType().Name == "PermanentStampProcessProxy")
                    {
                        ProcessStampProxy(proxy, pathMap, zipper, tempDir);
                    }
                }

                foreach (Obnevio.BatchProcessor.ComponentModel.DocumentClass dClass in QFManager.CurrentSession.ClassManager)
                {
                    foreach (Obnevio.BatchProcessor.ComponentModel.ProcessProxy proxy in dClass.ImageProcesses)
                    {
                        if (proxy.GetType().Name == "PermanentStampPagedProcessProxy")
                        {
                            ProcessStampProxy(proxy, pathMap, zipper, tempDir);
                        }
                    }
                    foreach (Obnevio.BatchProcessor.ComponentModel.ProcessProxy proxy in dClass.PostProcesses)
                    {
                        if (proxy.GetType().Name == "PermanentStampPagedProcessProxy")
                        {
                            ProcessStampProxy(proxy, pathMap, zipper, tempDir);
                        }
                    }
                }

                // save the location mappings
                if (pathMap.Count > 0)
                {
                    using (StreamWriter sw = new StreamWriter(tempDir + "\\stamplocs.xml"))
                    {
						XmlWriter tw = XmlWriter.Create(sw);
                        tw.WriteStartElement("StampLocations");
                        foreach (KeyValuePair<string, string> kv in pathMap)
                        {
                            tw.WriteStartElement("Location");
                            tw.WriteElementString("Old", kv.Key);
                            tw.WriteElementString("New", kv.Value);
                            tw.WriteEndElement();
                        }
                        tw.WriteEndElement();
                        tw.Close();
                        sw.Close();
                    }
                    zipper.AddFile(tempDir + "\\stamplocs.xml");
                }

                // close the zip archive
                zipper.CloseArchive();
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex, true);
                BPManager.ShowErrorBox(ex.Message);
            }
        }

        /// <summary>
        /// Copies one stamp's graphic into staging and into the archive under a name unique within
        /// pathMap, and records the mapping.
        /// </summary>
        private void ProcessStampProxy(Obnevio.BatchProcessor.ComponentModel.ProcessProxy proxy, Dictionary<string, string> pathMap, IBPZipArchive zipper, string tempPath)
        {
            Obnevio.BatchProcessor.ComponentModel.StampTypeInfo stamp = proxy.GetProperty("StampType") as Obnevio.BatchProcessor.ComponentModel.StampTypeInfo;
            // Skips stamps that are not graphic, images whose file does not exist, and paths
            // already packed.
            if (stamp.Type == Obnevio.BatchProcessor.ComponentModel.StampType.Graphic && File.Exists(stamp.ImageLocation) && !pathMap.ContainsKey(stamp.ImageLocation))
            {
                string filename = Path.GetFileNameWithoutExtension(stamp.ImageLocation);
                string fileext = Path.GetExtension(stamp.ImageLocation);
                string newpath = filename + fileext;
                int i = 1;
                // All images sit flat in the archive, so names are made unique. Two logo.png files
                // from different folders become "logo.png" and "logo (1).png", and a third becomes
                // "logo (2).png" after " (1)" is tried and rejected.
                while (pathMap.ContainsValue(newpath)) // make sure the new filename is unique
                {
                    newpath = string.Format("{0} ({1}){2}", filename, i, fileext);
                    i++;
                }
                pathMap.Add(stamp.ImageLocation, newpath);
                File.Copy(stamp.ImageLocation, tempPath + "\\" + newpath);
                zipper.AddFile(tempPath + "\\" + newpath);
            }
        }

        /// <summary>
        /// True only when relativePath, resolved against folder, names something strictly below it.
        /// </summary>
        private static bool IsInsideFolder(string folder, string relativePath)
        {
            string basePath = Path.GetFullPath(folder);
            // The trailing separator stops a sibling such as C:\t2\x from counting as inside C:\t.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses ".." segments, and Path.Combine returns an already rooted
            // relativePath as it is. For example, folder C:\t with "a\..\..\x.png" resolves to
            // C:\x.png and fails the prefix test below.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            // The comparison ignores case. The length test rejects a path equal to the folder
            // itself, such as an empty relativePath.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
        }

        private void LoadCommandKeys()
        {
            // Only the default key map, fetched with an empty service name, is reset to defaults
            // and cleared of loaded keys before the imported ones are applied.
            Obnevio.Project.CommandManager.CommandKeyMap loadedKeyMap = BaseProject.CommandManager.GetKeyMap(string.Empty);
            loadedKeyMap.ResetToDefault();
            loadedKeyMap.SetLoadedKeys(new Dictionary<string, List<Keys>>());
            foreach (KeyValuePair<string, object> hotkey in BPManager.Instance.Settings.CustomHotKeys)
            {
                string command = hotkey.Key;
                // Splits at the first '|': "svc|cmd" gives service "svc" and command "cmd". A key
                // without '|' goes to the default map under its whole name.
                int splitCommand = command.IndexOf("|");
                string serviceName = string.Empty;
                string commandName = string.Empty;
                if (splitCommand != -1)
                {
                    serviceName = command.Substring(0, splitCommand);
                    commandName = command.Substring(splitCommand + 1);
                }
                else
                {
                    commandName = command;
                }
                // Entries whose value is not a key sequence, or whose service has no key map, are
                // skipped.
                IEnumerable<Keys> keys = hotkey.Value as IEnumerable<Keys>;
                if (keys != null)
                {
                    Obnevio.Project.CommandManager.CommandKeyMap keyMap = BaseProject.CommandManager.GetKeyMap(serviceName);
                    if (keyMap != null)
                        keyMap.SetLoadedKey(commandName, keys);
                }
            }
            // Applies the loaded assignments once, after every map has been filled.
            BaseProject.CommandManager.ResetToLoadedKeyAssignments();
        }
    }
}
