/*
 * Static helpers give a master form its image from a sample image, a single scanned page or a file
 * picked in a dialog. Each of these returns true only when it set an image, and then asks the item
 * processor to update the form's parent. Scanning and importing also refresh the viewer when the
 * form is the image currently shown. The class also hands out GUID identifiers and builds default
 * forms through the item's designer. It resolves a per-user folder for master images and keeps a
 * default factory that creates only the base form type.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor.UI;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.QuickFields.UI;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Provides methods for performing standard actions upon instances of <see cref="MasterForm"/>.
    /// </summary>
    public static class MasterFormManager
    {
        /// <summary>
        /// This field is filled on the first read of MasterFormImageDirectory and reused while it
        /// is non-empty.
        /// </summary>
        private static string masterFormDirectory;

        #region Methods

        /// <summary>
        /// Created the next ID to use for a master form.
        /// </summary>
        public static string NextMasterFormId
        {
            // Every read returns a new GUID, so a caller must keep the value if it needs the same
            // id again.
            get { return Guid.NewGuid().ToString(); }
        }

        /// <summary>
        /// Set MasterForm to sampleimage
        /// </summary>
        public static bool CreateMasterFormFromSampleImage(MasterForm form, IMasterFormContainerDesigner designer, SampleImage sample)
        {
            // A sample passed by the caller is used as given; only a null sample starts the lookup
            // below.
            if (sample == null)
            {
                DocumentClass docClass = BPManager.Instance.FindDocumentClass(BPManager.Instance.CurrentItem);

                // An item with no document class that sits under a common ruleset falls back to
                // the session preprocessing sample image.
                if (docClass == null && BPManager.Instance.HasAncestorOfType(BPManager.Instance.CurrentItem, SessionItemType.CommonRuleset))
                {
                    sample = BPManager.Instance.CurrentSession.PreProcessing.SampleImage;
                }
                else if (docClass != null)
                {
                    // if there is only one sample image, use it.
                    if (docClass.SampleImages.Count == 1)
                    {
                        // Exactly one sample image is used without asking the user.
                        sample = docClass.SampleImages[0];
                    }
                    else
                    {
                        // With zero or several samples, the user picks one in a dialog, and
                        // cancelling leaves the sample null.
                        using (SelectSampleImageForm form2 = new SelectSampleImageForm())
                        {
                            form2.RightToLeftLayout = true;
                            form2.RightToLeft = BPManager.Instance.MainForm.RightToLeft;
                            form2.SampleImages = docClass.SampleImages;
                            if (form2.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                            {
                                sample = form2.SampleImage;
                            }
                        }
                    }
                }
            }

            // Every failed lookup ends here: no document class outside a common ruleset, a
            // cancelled dialog, or a null preprocessing sample. In those cases the form is left
            // unchanged.
            if (sample == null)
            {
                return false;
            }

            // The image is set before the parent is updated, so the update sees the new master
            // image.
            form.SetMasterImage(sample.ImageFile);
            BPManager.Instance.ItemProcessor.UpdateItem(form.Parent);
            return true;
        }

        /// <summary>
        /// Scan MasterForm
        /// </summary>
        public static bool ScanMasterForm(MasterForm form, IMasterFormContainerDesigner designer)
        {
            // A null page means the scan produced nothing, and the form keeps its old image.
            Page page = BPManager.Instance.SessionProcessor.ScanSinglePage();
            if (page == null)
            {
                return false;
            }

            form.SetMasterImage(page.FileName);
            // When the form itself is the image currently shown as sample, the view is refreshed
            // so it shows the new master image.
            if (BPManager.Instance.CurrentItemDesigner.CurrentSampleImage == form)
            {
                QFItemDesigner.RefreshCurrentSampleImage();
            }

            BPManager.Instance.ItemProcessor.UpdateItem(form.Parent);
            return true;
        }

        /// <summary>
        /// Gets the directory in which master form images should be stored.
        /// </summary>
        public static string MasterFormImageDirectory
        {
            get
            {
                // The path is built once under LocalApplicationData.
                if (string.IsNullOrEmpty(masterFormDirectory))
                {
                    masterFormDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "Obnevio/Quick Fields/Master Forms/");
                }

                // The folder's existence is checked on every read, so a deleted folder is created
                // again. If creation fails, the error is shown and the path is still returned.
                if (!Directory.Exists(masterFormDirectory))
                {
                    try
                    {
                        Directory.CreateDirectory(masterFormDirectory);
                    }
                    catch (Exception ex)
                    {
                        BaseProject.ShowErrorMessage(ex);
                    }
                }

                return masterFormDirectory;
            }
        }

        /// <summary>
        /// Imports a new master form from a file.
        /// </summary>
        /// <param name="form">The master form to import into.</param>
        /// <param name="designer">The designer the file was imported into.</param>
        public static bool ImportMasterForm(MasterForm form, IMasterFormContainerDesigner designer)
        {
            // This check runs before the dialog opens, because the extension, title and filter all
            // come from the designer.
            if (designer == null)
            {
                throw ER.NewArgumentNullException("designer");
            }

            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.AddExtension = true;
                dlg.DefaultExt = designer.DefaultImportExtension;
                // With CheckFileExists set, the dialog returns OK only for a file that exists.
                dlg.CheckFileExists = true;
                dlg.Title = designer.ImportTitle;
                dlg.Filter = designer.ImportFilter;

                if (dlg.ShowDialog(BPManager.Instance.MainForm) == DialogResult.OK)
                {
                    form.SetMasterImage(dlg.FileName);
                    if (BPManager.Instance.CurrentItemDesigner.CurrentSampleImage == form)
                    {
                        QFItemDesigner.RefreshCurrentSampleImage();
                    }

                    BPManager.Instance.ItemProcessor.UpdateItem(form.Parent);
                    return true;
                }
            }

            return false;
        }
        #endregion

        internal static MasterForm CreateDefaultMasterForm(ISessionItem item, bool setProperties)
        {
            IMasterFormContainerDesigner designer = BPItemDesigner.CreateItemDesigner(item) as IMasterFormContainerDesigner;

            // When the item's designer is not a master-form designer, a plain form is made with a
            // new GUID id and an empty user id, and setProperties is ignored.
            return designer != null ? designer.CreateDefaultForm(setProperties) : 
                new MasterForm() { Id = MasterFormManager.NextMasterFormId, UserId = string.Empty };
        }

        internal static Type DefaultMasterFormType = typeof (MasterForm);
        internal static Type[] DefaultMasterFormTypes = new Type[] { DefaultMasterFormType };
        /// <summary>
        /// This holds the default file name used for master form images.
        /// </summary>
        internal static string DefaultMasterFormFile = "MASTER.TIF";
    }

    /// <summary>
    /// This factory only knows the base MasterForm type; both creation methods ignore the provider.
    /// </summary>
    internal class DefaultMasterFormFactory : IMasterFormFactory
    {
        public MasterForm CreateDefaultMasterForm(IServiceProvider provider)
        {
            return new MasterForm();
        }

        public MasterForm CreateMasterForm(Type masterFormType, IServiceProvider provider)
        {
            // The type is compared exactly, so any other type, subclasses included, raises an
            // argument exception.
            if (masterFormType != MasterFormManager.DefaultMasterFormType)
            {
                throw ER.NewArgumentException(ER.TypeNotSupported, "masterFormType");
            }

            return new MasterForm();
        }

        public Type[] MasterFormTypes
        {
            // Each read returns the same shared static array rather than a copy.
            get { return MasterFormManager.DefaultMasterFormTypes; }
        }
    }
}
