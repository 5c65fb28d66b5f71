using System;
using Obnevio.BatchProcessor.ComponentModel;
using System.Xml;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Processes = Obnevio.BatchProcessor.ComponentModel.ProcessTypes;
using Obnevio.BatchProcessor.ComponentModel.Conditions;
using Obnevio.QuickFields.ComponentModel.Conditions;

namespace Obnevio.QuickFields.Processes.Proxies
{
	[global::Obnevio.QuickFields.Processes.SRDisplayName("FormRegistrationProcessDisplayName")]
	[global::Obnevio.QuickFields.Processes.SRDescription("FormRegistrationProcessDesc")]
	[global::Obnevio.QuickFields.Processes.SRCategory("FormsProcessingCategory")]
	[global::Obnevio.QuickFields.Processes.SRBitmap("FormRegistrationIcon")]
	[global::Obnevio.QuickFields.Processes.SRBeforeProcessImage("FormRegistrationBeforeImage")]
	[global::Obnevio.QuickFields.Processes.SRAfterProcessImage("FormRegistrationAfterImage")]
	[global::System.ComponentModel.DesignerCategoryAttribute("preprocess|identification")]
	[global::Obnevio.BatchProcessor.ComponentModel.Design.ProcessType(global::Obnevio.BatchProcessor.ComponentModel.ProcessTypes.Preprocess)]
	[global::Obnevio.BatchProcessor.ComponentModel.Design.SerializationProcessConverterAttribute(global::Obnevio.BatchProcessor.ComponentModel.Design.ProcessCategoryTypes.PagedProcess, global::Obnevio.BatchProcessor.ComponentModel.Design.ProcessCategoryTypes.Preprocess, typeof(global::Obnevio.QuickFields.Processes.Proxies.FormRegistrationPagedProcessProxy))]
	[global::Obnevio.LicenseFlag("Form Alignment")]
	[global::Obnevio.ComponentModel.HelpTopic(Keyword = "Form Alignment")]
	[ProcessContext(ModifyImage = true)]
	public class FormRegistrationProcessProxy : FormProcessProxy
	{
		#region construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public FormRegistrationProcessProxy()
			: base("QFFormExtract.BPProcessEx.1")
		{ 
		}

		#endregion

		#region base overrides

		[global::System.ComponentModel.Browsable(false)]
		protected override bool SupportsZones
		{
			get { return false; }
		}

		protected override void OnPublishProperties(XmlWriter writer, IServiceProvider provider)
		{
			base.OnPublishProperties(writer, provider);

			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyBagStartElement(writer, 6);
			bool hasLines = ((Alignment.EnumValue & CleanupAlignmentWithSift.Lines) == CleanupAlignmentWithSift.Lines);
			bool hasText = ((Alignment.EnumValue & CleanupAlignmentWithSift.Text) == CleanupAlignmentWithSift.Text);
			bool hasSift = ((Alignment.EnumValue & CleanupAlignmentWithSift.Sift) == CleanupAlignmentWithSift.Sift);
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Lines", hasLines ? Boolean.TrueString : Boolean.FalseString);
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Text", hasText ? Boolean.TrueString : Boolean.FalseString);
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Sift", hasSift ? Boolean.TrueString : Boolean.FalseString);
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Optimization", OptimizationType.ToString());
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "MasterForm", FormContainer[0].Filename);
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "ProcessType", "Registration");
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyBagEndElement(writer);
		}

		#endregion
	}

	[global::Obnevio.QuickFields.Processes.SRDisplayName("FormRegistrationProcessDisplayName")]
	[global::Obnevio.QuickFields.Processes.SRCategory("FormsProcessingCategory")]
	[global::Obnevio.QuickFields.Processes.SRBitmap("FormRegistrationIcon")]
	[global::Obnevio.BatchProcessor.ComponentModel.Design.SerializationProcessConverterAttribute(global::Obnevio.BatchProcessor.ComponentModel.Design.ProcessCategoryTypes.Preprocess, global::Obnevio.BatchProcessor.ComponentModel.Design.ProcessCategoryTypes.PagedProcess, typeof(global::Obnevio.QuickFields.Processes.Proxies.FormRegistrationProcessProxy))]
	public sealed class FormRegistrationPagedProcessProxy : FormRegistrationProcessProxy, global::Obnevio.BatchProcessor.ComponentModel.IPageRange
	{
		public FormRegistrationPagedProcessProxy()
			: base()
		{
			PageRange = "1";
		}

		[global::Obnevio.QuickFields.Processes.SRDisplayName("PageRangeDisplayName")]
		[global::Obnevio.QuickFields.Processes.SRInstructions("PageRangeInstructions")]
		[global::Obnevio.ComponentModel.Sortable(2)]
		[global::Obnevio.ComponentModel.EditControl("Obnevio.BatchProcessor.UI.PageRangeEditControl, Obnevio.BatchProcessor.UI", false, ShowInstructions = true)]
		[global::Obnevio.QuickFields.Processes.HREditPanelHelpItem("PageRange_Title", "PageRange_Text", 1)]
		[global::System.ComponentModel.Browsable(true)]
		public override string PageRange
		{
			get
			{
				return base.PageRange;
			}
			set
			{
				base.PageRange = value;
			}
		}
	}
}
