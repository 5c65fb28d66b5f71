/*
 * Holds one master form being added or edited and exposes its settings as ordered properties for
 * an edit panel. The constructor either asks the proxy for a new form or clones the proxy's
 * selected form. It places that form alone in a fresh container at index 0, so edits go to this
 * copy and not to the proxy's own container. Most properties read and write the form directly. The
 * alignment and zone-visibility setters also ask the designer to redraw the wizard's zones.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.BatchProcessor.UI;
using Obnevio.ComponentModel;
using Obnevio.QuickFields.ComponentModel;
using Obnevio.QuickFields.Processes.Designers;
using Obnevio.QuickFields.UI;
using Obnevio.UI.EditPanel;

namespace Obnevio.QuickFields.Processes.Proxies
{
    [SRDisplayName("FormIDEditMasterFormWizardName")]
    internal sealed class EditMasterFormWizard : IZoneItem
    {
        #region IZoneItem Members

        /// <summary>
        /// The proxy's container, read in the constructor to find the form to clone.
        /// </summary>
        MasterFormContainer formContainer;
        /// <summary>
        /// Holds only the form being edited, which the image editor shows through MasterFormImage.
        /// </summary>
        MasterFormContainer newFormContainer;

        FormIDMasterForm currentForm;

        public EditMasterFormWizard(FormIdentificationPreProcessProxy proxy, bool addingMasterForm)
        {
            this.formContainer = proxy.FormContainer;
            this.newFormContainer = new MasterFormContainer(proxy);

            // When adding, the proxy must return a FormIDMasterForm; the 'as' cast turns any other
            // type into null, and every property that forwards to currentForm would then throw.
            if (addingMasterForm)
            {
                currentForm = proxy.CreateNewMasterForm(true) as FormIDMasterForm;
                newFormContainer.Add(currentForm);
            }
            else
            {
                // Editing needs a valid SelectedIndex in the proxy's container; cloning leaves the
                // proxy's form untouched while the wizard changes its copy.
                currentForm = ((FormIDMasterForm)this.formContainer[this.formContainer.SelectedIndex]).Clone();
                newFormContainer.Add(currentForm);
            }

            // The new container holds one form, so index 0 selects it.
            this.NewFormContainer.SelectedIndex = 0;
        }

        [Sortable(1)]
        [SRDisplayName("NewMasterFormDisplayName")]
        [SRInstructions("NewMasterFormInstructions")]
        [EditControl(typeof(MasterFormImageEditControl),false, ShowInstructions = true)]
        public MasterFormContainer MasterFormImage { get { return this.newFormContainer; } }

        [Sortable(2)]
        [SRDisplayName("MasterFormNameDisplayName")]
        [SRInstructions("MasterFormNameInstructions")]
        [EditControl(typeof(EditTextBoxControl), false, ShowInstructions = true)]
        public string MasterFormName
        {
            get { return this.currentForm.Name; }
            set { this.currentForm.Name = value; }
        }

        [Sortable(3)]
        [SRDisplayName("PreprocessAlignmentDisplayName")]
        [SRInstructions("PreprocessAlignmentInstructions")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(FormIDCleanupPreprocesses) }, false)]
        [HREditPanelHelp("PreprocessAlignment_Title", "PreprocessAlignment_Text")]
        [HREditPanelHelpItem("PreprocessAlignment_Item1_Title", "PreprocessAlignment_Item1_Text", 1)]
        [HREditPanelHelpItem("PreprocessAlignment_Item2_Title", "PreprocessAlignment_Item2_Text", 2)]
        public FormIDCleanupPreprocesses PreprocessAlignment
        {
            get { return this.currentForm.PreprocessAlignment; }
            set
            {
                if (this.currentForm.PreprocessAlignment != value)
                    this.currentForm.PreprocessAlignment = value;
            }
        }

        [Sortable(4)]
        [SRDisplayName("CleanupAlignmentDisplayName")]
        [SRInstructions("CleanupAlignmentInstructions")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(CleanupAlignmentWithSift),
                                                                        typeof(RegionEditControl), false}, false, ShowInstructions = true)]
        [HREditPanelHelpItem("CleanupAlignment_Lines_Title", "CleanupAlignment_Lines_Text", 1)]
        [HREditPanelHelpItem("CleanupAlignment_Text_Title", "CleanupAlignment_Text_Text", 2)]
        public EnumWithData<CleanupAlignmentWithSift, BatchProcessor.ComponentModel.RectangleWithUnit> Alignment
        {
            // Before returning, copies zone 0's unit and rectangle into the alignment data, so the
            // region editor starts from the zone's current geometry; zone 0 must be a
            // TextboxAnnotation or the cast throws.
            get
            {
                this.currentForm.Alignment.EnumData = new BatchProcessor.ComponentModel.RectangleWithUnit(this.currentForm.Zones[0].UnitType,
                    ((TextboxAnnotation)this.currentForm.Zones[0]).Rectangle);
                return this.currentForm.Alignment;
            }
            set
            {
                // When the value changes, stores it, moves zone 0 to the chosen rectangle and
                // shows zones only if the Sift bit is set; for example, a value that includes Sift
                // makes ShowZones true. The designer then redraws.
                if (this.currentForm.Alignment != value)
                {
                    this.currentForm.Alignment = value;
                    this.currentForm.Zones[0].SetRectangle(value.EnumData.Rectangle, value.EnumData.Unit);
                    this.ShowZones = (value.EnumValue & CleanupAlignmentWithSift.Sift) == CleanupAlignmentWithSift.Sift;

                    FormIdPreProcessDesigner.ViewWizardZones(this);
                }
            }
        }

        /// <summary>
        /// The numeric editor attached to this enum gets the bounds 0 and 100.
        /// </summary>
        [Sortable(5)]
        [SRDisplayName("ConfidenceLevelDisplayName")]
        [SRInstructions("ConfidenceLevelInstructions")]
        [HREditPanelHelp("Confidence_Title", "Confidence_Text")]
        [EditControl(typeof(EditRadioEnumControl), new object[] { typeof(FormIDConfidence), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI", new object[] { 0, 100 } }, false)]
        public EnumWithData<FormIDConfidence, int> Confidence
        {
            get { return this.currentForm.Confidence; }
            set
            {
                if (this.currentForm.Confidence != value)
                    this.currentForm.Confidence = value;
            }
        }

        [Browsable(false)]
        public bool HasFeaturePointRegions
        {
            // True exactly when the Sift bit is set in the alignment value, the same test the
            // Alignment setter uses for ShowZones.
            get { return (this.currentForm.Alignment.EnumValue & CleanupAlignmentWithSift.Sift) == CleanupAlignmentWithSift.Sift; }
        }

        [Browsable(false)]
        public ZoneCollection Zones
        {
            get { return this.currentForm.Zones; }
        }

        /// <summary>
        /// Gets the fewest and most zones, the limits of the zone template.
        /// </summary>
        [Browsable(false)]
        public int MinimumZones
        {
            get { return Zones.Template.MinimumZones; }
        }

        [Browsable(false)]
        public int MaximumZones
        {
            get { return Zones.Template.MaximumZones; }
        }

        /// <summary>
        /// Suggests a name for the zone to add next.
        /// </summary>
        public string SuggestNewZoneName()
        {
            return Zones.SuggestNewZoneName();
        }

        [Browsable(false)]
        public bool ShowZones
        {
            get { return this.currentForm.Zones.Visible; }
            // Every assignment, even of the current value, makes the designer redraw the wizard's
            // zones.
            set
            {
                this.currentForm.Zones.Visible = value;
                FormIdPreProcessDesigner.ViewWizardZones(this);
            }
        }

        [Browsable(false)]
        internal MasterFormContainer NewFormContainer
        {
            get { return this.newFormContainer; }
        }
        #endregion
    }
}
