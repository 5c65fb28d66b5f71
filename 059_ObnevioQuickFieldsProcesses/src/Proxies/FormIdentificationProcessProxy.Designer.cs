using System;
using System.Collections;
using System.Collections.Generic;

namespace Obnevio.QuickFields.Processes.Proxies
{
	[global::Obnevio.QuickFields.Processes.SRDisplayName("FormIdentificationProcessDisplayName")]
	[global::Obnevio.QuickFields.Processes.SRDescription("FormIdentificationProcessDesc")]
	[global::Obnevio.QuickFields.Processes.SRCategory("ProcessesCategory")]
	[global::Obnevio.QuickFields.Processes.SRBitmap("FormIdentificationIcon")]
	[global::System.ComponentModel.DesignerCategoryAttribute("identification")]
	[global::Obnevio.BatchProcessor.ComponentModel.Design.ProcessTypeConversionAttribute(Obnevio.BatchProcessor.ComponentModel.Design.ProcessCategoryTypes.Identification)]
	[global::System.ComponentModel.DesignerAttribute(typeof(Obnevio.QuickFields.ComponentModel.Conditions.FormattedConditionDesigner), typeof(Obnevio.BatchProcessor.UI.Conditions.IConditionExEditControlDesigner))]
	[global::Obnevio.LicenseFlag("Form Identification")]
	[global::Obnevio.ComponentModel.HelpTopic(Keyword = "Form Identification")]

	public sealed class FormIdentificationProcessProxy : FormProcessProxy, global::Obnevio.BatchProcessor.ComponentModel.Conditions.IIdentificationCondition
	{
		#region members

		private global::Obnevio.ComponentModel.EnumWithData<FormIDConfidence, int> confidence;

		private FormIDCleanupPreprocesses cleanupPreprocess;

		#endregion

		#region construction

		/// <summary>
		/// Default constructor for class
		/// </summary>
		public FormIdentificationProcessProxy()
			: base("QFFormID.BPProcessEx.1")
		{
			cleanupPreprocess = FormIDCleanupPreprocesses.None;
			confidence = new global::Obnevio.ComponentModel.EnumWithData<FormIDConfidence, int>(FormIDConfidence.Medium, 75);

			global::Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx _compositeCondition = new global::Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx();
			global::Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionExFactory factory = this;

			_compositeCondition = factory.CreateRootCondition();
			global::Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionEx exCondition = factory.CreateBlankCondition();

			exCondition.IndexValue = new global::Obnevio.BatchProcessor.ComponentModel.Conditions.TokenConditionDefinition(Name, global::Obnevio.TokenParser.CreateToken(Name), global::Obnevio.BatchProcessor.ComponentModel.TokenType.Boolean);
			exCondition.OperatorValue = "Equals";
			if (exCondition.Value.Count == 0)
			{
				exCondition.Value.Add("True");
			}
			else
			{
				exCondition.Value[0] = "True";
			}
			_compositeCondition.Add(exCondition);
			IdentificationCondition = _compositeCondition;
		}

		#endregion

		#region properties

		[global::Obnevio.QuickFields.Processes.SRDisplayName("ConfidenceLevelDisplayName")]
		[global::Obnevio.QuickFields.Processes.SRInstructions("ConfidenceLevelInstructions")]
		[global::Obnevio.QuickFields.Processes.HREditPanelHelp("Confidence_Title", "Confidence_Text")]
		[global::Obnevio.ComponentModel.Sortable(3)]
		[global::Obnevio.ComponentModel.EditControl(
			typeof(global::Obnevio.UI.EditPanel.EditRadioEnumControl),
			new object[] { typeof(FormIDConfidence), "Obnevio.BatchProcessor.UI.NumericEditControl, Obnevio.BatchProcessor.UI", new object[] { 0, 100 } },
			false
		)]
		public global::Obnevio.ComponentModel.EnumWithData<FormIDConfidence, int> Confidence
		{
			get
			{
				return confidence;
			}
			set
			{
				if (confidence != value)
				{
					global::Obnevio.ComponentModel.EnumWithData<FormIDConfidence, int> oldValue = confidence;
					confidence = value;
					OnPropertyChanged("Confidence", oldValue, value);
				}
			}
		}

		[SRDisplayName("PreprocessAlignmentDisplayName")]
		[SRInstructions("PreprocessAlignmentInstructions")]
		[global::Obnevio.ComponentModel.Sortable(4)]
		[global::Obnevio.ComponentModel.EditControl(typeof(global::Obnevio.UI.EditPanel.EditRadioEnumControl), new object[] { typeof(FormIDCleanupPreprocesses) }, false)]
		[global::Obnevio.QuickFields.Processes.HREditPanelHelp("PreprocessAlignment_Title", "PreprocessAlignment_Text")]
		[global::Obnevio.QuickFields.Processes.HREditPanelHelpItem("PreprocessAlignment_Item1_Title", "PreprocessAlignment_Item1_Text", 1)]
		[global::Obnevio.QuickFields.Processes.HREditPanelHelpItem("PreprocessAlignment_Item2_Title", "PreprocessAlignment_Item2_Text", 2)]
		public FormIDCleanupPreprocesses PreprocessAlignment
		{
			get
			{
				return cleanupPreprocess;
			}
			set
			{
				if (cleanupPreprocess != value)
				{
					FormIDCleanupPreprocesses oldValue = cleanupPreprocess;
					cleanupPreprocess = value;
					OnPropertyChanged("Alignment", oldValue, value);
				}
			}
		}

		#endregion

		#region IIdentificationCondition Members

		/// <summary>
		/// You do not want to bind the this condition, instead bind the contained exCondition.
		/// When databinding:
		/// comboBox1.DataSource = processProxy.Condition;
		/// comboBox1.DisplayMember = "Label"; 
		/// </summary>
		IEnumerable global::Obnevio.BatchProcessor.ComponentModel.Conditions.IIdentificationCondition.ConditionNodes
		{
			get { return this.IdentificationCondition.Conditions; }
		}

		global::Obnevio.BatchProcessor.ComponentModel.Conditions.IConditionNode global::Obnevio.BatchProcessor.ComponentModel.Conditions.IIdentificationCondition.Condition
		{
			get
			{
				if (IdentificationCondition == null)
					return new Obnevio.BatchProcessor.ComponentModel.Conditions.CompositeConditionEx();
				else
					return IdentificationCondition;
			}
		}

		#endregion

		#region base overrides

		[global::System.ComponentModel.Browsable(false)]
		protected override bool SupportsZones
		{
			get { return false; }
		}

		public override global::System.Collections.ObjectModel.ReadOnlyCollection<global::Obnevio.BatchProcessor.ComponentModel.Token> GetTokens()
		{
			List<global::Obnevio.BatchProcessor.ComponentModel.Token> tokens = new List<global::Obnevio.BatchProcessor.ComponentModel.Token>();
			tokens.Add(new global::Obnevio.BatchProcessor.ComponentModel.Token(
				  Name
				, global::Obnevio.BatchProcessor.ComponentModel.TokenType.ConditionPassed
			));
			return tokens.AsReadOnly();
		}

		protected override void OnReadSessionXmlProperties(global::System.Xml.XmlReader reader, global::System.Version version, global::System.IServiceProvider provider)
		{
			base.OnReadSessionXmlProperties(reader, version, provider);
			FormIDConfidence displayConfidence = (FormIDConfidence)Enum.Parse(typeof(FormIDConfidence), reader.ReadElementString("Confidence"));
			int specifiedConfidence = int.Parse(reader.ReadElementString("ConfidenceSpecifiedValue"));
			confidence = new global::Obnevio.ComponentModel.EnumWithData<FormIDConfidence, int>(displayConfidence, specifiedConfidence);
			cleanupPreprocess = (FormIDCleanupPreprocesses)Enum.Parse(typeof(FormIDCleanupPreprocesses), reader.ReadElementString("AlignPreprocesses"));
		}

		protected override void OnWriteSessionXmlProperties(global::System.Xml.XmlWriter writer, global::System.IServiceProvider provider)
		{
			base.OnWriteSessionXmlProperties(writer, provider);
			writer.WriteElementString("Confidence", confidence.EnumValue.ToString());
			writer.WriteElementString("ConfidenceSpecifiedValue", confidence.EnumData.ToString());
			writer.WriteElementString("AlignPreprocesses", cleanupPreprocess.ToString());
		}

		protected override void OnPublishProperties(global::System.Xml.XmlWriter writer, global::System.IServiceProvider provider)
		{
			base.OnPublishProperties(writer, provider);
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyBagStartElement(writer, 5);
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "MasterFormAlign0", (int)Alignment.EnumValue + (int)PreprocessAlignment);
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "MasterFormPath0", FormContainer[0].Filename);
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Confidence", GetConfidence());
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Optimization", OptimizationType.ToString());
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyElement(writer, "Preprocess", "False");
			global::Obnevio.BatchProcessor.ComponentModel.BPPropertyBagHelper.WritePropertyBagEndElement(writer);
		}

		protected override void OnPropertyChanged(string propertyName, object oldValue, object newValue)
		{
			if (propertyName == "Name")
			{
				// Update condition if the process name changes
				if (IdentificationCondition != null)
				{
					((global::Obnevio.BatchProcessor.ComponentModel.Conditions.ConditionEx)(IdentificationCondition[0])).IndexValue = new global::Obnevio.BatchProcessor.ComponentModel.Conditions.TokenConditionDefinition(Name, global::Obnevio.TokenParser.CreateToken(Name), global::Obnevio.BatchProcessor.ComponentModel.TokenType.Boolean);
				}
			}
			base.OnPropertyChanged(propertyName, oldValue, newValue);
		}

		#endregion


		private int GetConfidence()
		{
			if (confidence.EnumValue == FormIDConfidence.Specified)
				return confidence.EnumData;

			switch (confidence.EnumValue)
			{
				case FormIDConfidence.Small:
					return 60;
				case FormIDConfidence.Medium:
					return 75;
				default:
					return 90;
			}
		}

		protected override global::Obnevio.BatchProcessor.ComponentModel.Design.ZonePropertiesTemplate CreateFeaturePointPropertiesTemplate()
		{
			return new FormProcessProxyBase.FeaturePointZoneTemplate(GetType().FullName);
		}
	}
}
