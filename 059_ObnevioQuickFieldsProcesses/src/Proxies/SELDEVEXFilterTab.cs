using Obnevio.BatchProcessor.UI;
using Obnevio.UI;
using System;
using System.Windows.Forms;

namespace Obnevio.QuickFields.Processes.Proxies
{
    /// <summary>
    /// The retrieve-entries page of the SELDEVEX setup: entries are chosen either by the simple
    /// filters (folder, name, type, template, tags, fields) or by a search query, with its fuzzy
    /// matching, stemming and comparison options.
    /// </summary>
    public class SELDEVEXFilterTab : RtlUserControl
    {
        /// <summary>
        /// The comparison collations offered, by the names of their display texts; the first is
        /// the repository's default.
        /// </summary>
        private static readonly string[] collations =
        {
            string.Empty, "CaseInsensitiveAccentInsensitive", "CaseInsensitiveAccentSensitive", "CaseSensitiveAccentSensitive"
        };

        private bool isValid = true;
        private bool loading;

        public SELDEVEXFilterTab()
        {
            InitializeComponent();
            // The display texts must stay in the same order as the collations array, since the
            // selected index picks the collation.
            uxCollation.Items.AddRange(new object[]
            {
                Resources.SELDEVEX_DefaultCaseAccentSensitivity, Resources.SELDEVEX_CaseInsensitiveAccentInsensitive,
                Resources.SELDEVEX_CaseInsensitiveAccentSensitive, Resources.SELDEVEX_CaseSensitiveAccentSensitive
            });
            // Index 0 is the repository's default collation.
            uxCollation.SelectedIndex = 0;
            uxFilters.ValueChanged += HandleValueChanged;
            uxFilters.IsValidChanged += HandleFilters_IsValidChanged;
            // The designer checks uxUseFilters, so the search controls start disabled.
            UpdateControls();
        }

        public event EventHandler ValueChanged;

        public event EventHandler IsValidChanged;

        /// <summary>
        /// True to retrieve by the search query, false to retrieve by the simple filters.
        /// </summary>
        public bool UseSearchFilter
        {
            get { return uxUseSearch.Checked; }
            set
            {
                uxUseSearch.Checked = value;
                // Both radios are set so that exactly one of them is checked.
                uxUseFilters.Checked = !value;
            }
        }

        public SELDEVEXFilter Filter
        {
            get { return uxFilters.Filter; }
            set { uxFilters.Filter = value; }
        }

        public string SearchQuery
        {
            get { return uxSearchQuery.Text; }
            // Null is stored as empty text.
            set { uxSearchQuery.Text = value ?? string.Empty; }
        }

        public bool UseFuzzySearch
        {
            get { return uxUseFuzzy.Checked; }
            set { uxUseFuzzy.Checked = value; }
        }

        /// <summary>
        /// The letters a fuzzy match may differ by; 0 unless fuzzy search by letters is chosen.
        /// Setting it chooses fuzzy search by letters.
        /// </summary>
        public int FuzzySearchNumLetters
        {
            // This returns 0 when fuzzy search is off or percentage is chosen, so at most one of
            // the two fuzzy getters is non-zero.
            get { return UseFuzzySearch && uxFuzzyLetters.Checked ? (int)uxNumLetters.Value : 0; }
            set
            {
                // This and the percentage setter each check their own radio, so the one called
                // last chooses the mode. The value is clamped to the designer's 1..99: 0 becomes 1
                // and 150 becomes 99.
                uxFuzzyLetters.Checked = true;
                uxNumLetters.Value = Math.Max(uxNumLetters.Minimum, Math.Min(uxNumLetters.Maximum, value));
            }
        }

        /// <summary>
        /// The percentage of a word a fuzzy match may differ by; 0 unless fuzzy search by
        /// percentage is chosen. Setting it chooses fuzzy search by percentage.
        /// </summary>
        public int FuzzySearchPercentOfWord
        {
            get { return UseFuzzySearch && uxFuzzyPercent.Checked ? (int)uxPercentOfWord.Value : 0; }
            set
            {
                uxFuzzyPercent.Checked = true;
                // The value is clamped to 1..100: 0 becomes 1 and 250 becomes 100.
                uxPercentOfWord.Value = Math.Max(uxPercentOfWord.Minimum, Math.Min(uxPercentOfWord.Maximum, value));
            }
        }

        public bool EnableStemming
        {
            get { return uxStemming.Checked; }
            set { uxStemming.Checked = value; }
        }

        /// <summary>
        /// The comparison collation of the search; an empty, blank or null value is the
        /// repository's default.
        /// </summary>
        public string ComparisonCollation
        {
            // A SelectedIndex of -1 (no selection) maps to index 0, the default.
            get { return collations[Math.Max(0, uxCollation.SelectedIndex)]; }
            // The match is exact apart from trimming: " CaseSensitiveAccentSensitive " selects
            // index 3. An unknown value has IndexOf -1 and falls back to the default.
            set { uxCollation.SelectedIndex = Math.Max(0, Array.IndexOf(collations, (value ?? string.Empty).Trim())); }
        }

        public bool IsValid
        {
            get { return isValid; }
            private set
            {
                // IsValidChanged is raised only on a real change.
                if (isValid != value)
                {
                    isValid = value;
                    IsValidChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        internal void SetParentDialog(SELDEVEXSetupDialog dialog)
        {
            uxFilters.SetParentDialog(dialog);
        }

        internal void SetEntryPathSuggestions(string[] suggestedEntryPaths)
        {
            uxFilters.SetEntryPathSuggestions(suggestedEntryPaths);
        }

        internal void SetEntryNameSuggestions(string[] suggestedEntryNames)
        {
            uxFilters.SetEntryNameSuggestions(suggestedEntryNames);
        }

        internal void OnConnectionChanged()
        {
            uxFilters.OnConnectionChanged();
        }

        internal void OnMetadataRefreshed(SELDEVEXConnectionControl.MetadataType type)
        {
            uxFilters.OnMetadataRefreshed(type);
        }

        /// <summary>
        /// The simple filters count when they are used; a search needs a query.
        /// </summary>
        private void UpdateIsValid()
        {
            // A query of only spaces counts as empty.
            string error = UseSearchFilter && string.IsNullOrWhiteSpace(SearchQuery) ? Resources.SELDEVEXSearchEmpty : string.Empty;
            uxSearchValidation.ErrorMessage = error;
            // Each mode is judged only on its own input: a search only on its query, the filters
            // only on uxFilters.
            IsValid = UseSearchFilter ? error.Length == 0 : uxFilters.IsValid;
        }

        private void UpdateControls()
        {
            // While this is set, HandleValueChanged ignores events, so changes made here neither
            // re-enter UpdateControls nor raise ValueChanged.
            loading = true;
            uxFilters.Enabled = !UseSearchFilter;
            uxSearchQuery.Enabled = UseSearchFilter;
            uxUseFuzzy.Enabled = UseSearchFilter;
            uxStemming.Enabled = UseSearchFilter;
            uxCollation.Enabled = UseSearchFilter;
            uxFuzzyLetters.Enabled = uxFuzzyPercent.Enabled = UseSearchFilter && UseFuzzySearch;
            uxNumLetters.Enabled = UseSearchFilter && UseFuzzySearch && uxFuzzyLetters.Checked;
            uxPercentOfWord.Enabled = UseSearchFilter && UseFuzzySearch && uxFuzzyPercent.Checked;
            loading = false;
            UpdateIsValid();
        }

        private void HandleValueChanged(object sender, EventArgs e)
        {
            if (loading)
                return;
            // Enabled states and validity are updated before ValueChanged is raised, so listeners
            // see the current IsValid.
            UpdateControls();
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void HandleFilters_IsValidChanged(object sender, EventArgs e)
        {
            UpdateIsValid();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SELDEVEXFilterTab));
            this.uxUseFilters = new System.Windows.Forms.RadioButton();
            this.uxFilters = new Obnevio.QuickFields.Processes.Proxies.SELDEVEXSimpleFilterControl();
            this.uxUseSearch = new System.Windows.Forms.RadioButton();
            this.uxSearchQuery = new System.Windows.Forms.TextBox();
            this.uxSearchValidation = new Obnevio.UI.ValidationButton();
            this.uxUseFuzzy = new System.Windows.Forms.CheckBox();
            this.uxFuzzyOptions = new System.Windows.Forms.Panel();
            this.uxFuzzyLetters = new System.Windows.Forms.RadioButton();
            this.uxNumLetters = new System.Windows.Forms.NumericUpDown();
            this.uxFuzzyPercent = new System.Windows.Forms.RadioButton();
            this.uxPercentOfWord = new System.Windows.Forms.NumericUpDown();
            this.uxStemming = new System.Windows.Forms.CheckBox();
            this.uxCollationLabel = new System.Windows.Forms.Label();
            this.uxCollation = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.uxNumLetters)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxPercentOfWord)).BeginInit();
            this.uxFuzzyOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxUseFilters
            // 
            resources.ApplyResources(this.uxUseFilters, "uxUseFilters");
            this.uxUseFilters.Checked = true;
            this.uxUseFilters.Name = "uxUseFilters";
            this.uxUseFilters.TabStop = true;
            this.uxUseFilters.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxFilters
            // 
            resources.ApplyResources(this.uxFilters, "uxFilters");
            this.uxFilters.Name = "uxFilters";
            // 
            // uxUseSearch
            // 
            resources.ApplyResources(this.uxUseSearch, "uxUseSearch");
            this.uxUseSearch.Name = "uxUseSearch";
            this.uxUseSearch.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxSearchQuery
            // 
            resources.ApplyResources(this.uxSearchQuery, "uxSearchQuery");
            this.uxSearchQuery.Multiline = true;
            this.uxSearchQuery.Name = "uxSearchQuery";
            this.uxSearchQuery.TextChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxSearchValidation
            // 
            resources.ApplyResources(this.uxSearchValidation, "uxSearchValidation");
            this.uxSearchValidation.Name = "uxSearchValidation";
            // 
            // uxUseFuzzy
            // 
            resources.ApplyResources(this.uxUseFuzzy, "uxUseFuzzy");
            this.uxUseFuzzy.Name = "uxUseFuzzy";
            this.uxUseFuzzy.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxFuzzyOptions
            // 
            resources.ApplyResources(this.uxFuzzyOptions, "uxFuzzyOptions");
            this.uxFuzzyOptions.Controls.Add(this.uxPercentOfWord);
            this.uxFuzzyOptions.Controls.Add(this.uxFuzzyPercent);
            this.uxFuzzyOptions.Controls.Add(this.uxNumLetters);
            this.uxFuzzyOptions.Controls.Add(this.uxFuzzyLetters);
            this.uxFuzzyOptions.Name = "uxFuzzyOptions";
            // 
            // uxFuzzyLetters
            // 
            resources.ApplyResources(this.uxFuzzyLetters, "uxFuzzyLetters");
            this.uxFuzzyLetters.Checked = true;
            this.uxFuzzyLetters.Name = "uxFuzzyLetters";
            this.uxFuzzyLetters.TabStop = true;
            this.uxFuzzyLetters.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxNumLetters
            // 
            resources.ApplyResources(this.uxNumLetters, "uxNumLetters");
            this.uxNumLetters.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxNumLetters.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.uxNumLetters.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxNumLetters.Name = "uxNumLetters";
            this.uxNumLetters.ValueChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxFuzzyPercent
            // 
            resources.ApplyResources(this.uxFuzzyPercent, "uxFuzzyPercent");
            this.uxFuzzyPercent.Name = "uxFuzzyPercent";
            this.uxFuzzyPercent.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxPercentOfWord
            // 
            resources.ApplyResources(this.uxPercentOfWord, "uxPercentOfWord");
            this.uxPercentOfWord.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.uxPercentOfWord.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.uxPercentOfWord.Value = new decimal(new int[] { 10, 0, 0, 0 });
            this.uxPercentOfWord.Name = "uxPercentOfWord";
            this.uxPercentOfWord.ValueChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxStemming
            // 
            resources.ApplyResources(this.uxStemming, "uxStemming");
            this.uxStemming.Name = "uxStemming";
            this.uxStemming.CheckedChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // uxCollationLabel
            // 
            resources.ApplyResources(this.uxCollationLabel, "uxCollationLabel");
            this.uxCollationLabel.Name = "uxCollationLabel";
            // 
            // uxCollation
            // 
            resources.ApplyResources(this.uxCollation, "uxCollation");
            this.uxCollation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxCollation.Name = "uxCollation";
            this.uxCollation.SelectedIndexChanged += new System.EventHandler(this.HandleValueChanged);
            // 
            // SELDEVEXFilterTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.uxCollation);
            this.Controls.Add(this.uxCollationLabel);
            this.Controls.Add(this.uxStemming);
            this.Controls.Add(this.uxFuzzyOptions);
            this.Controls.Add(this.uxUseFuzzy);
            this.Controls.Add(this.uxSearchValidation);
            this.Controls.Add(this.uxSearchQuery);
            this.Controls.Add(this.uxUseSearch);
            this.Controls.Add(this.uxFilters);
            this.Controls.Add(this.uxUseFilters);
            this.Name = "SELDEVEXFilterTab";
            ((System.ComponentModel.ISupportInitialize)(this.uxNumLetters)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxPercentOfWord)).EndInit();
            this.uxFuzzyOptions.ResumeLayout(false);
            this.uxFuzzyOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton uxUseFilters;
        private Obnevio.QuickFields.Processes.Proxies.SELDEVEXSimpleFilterControl uxFilters;
        private System.Windows.Forms.RadioButton uxUseSearch;
        private System.Windows.Forms.TextBox uxSearchQuery;
        private Obnevio.UI.ValidationButton uxSearchValidation;
        private System.Windows.Forms.CheckBox uxUseFuzzy;
        private System.Windows.Forms.Panel uxFuzzyOptions;
        private System.Windows.Forms.RadioButton uxFuzzyLetters;
        private System.Windows.Forms.NumericUpDown uxNumLetters;
        private System.Windows.Forms.RadioButton uxFuzzyPercent;
        private System.Windows.Forms.NumericUpDown uxPercentOfWord;
        private System.Windows.Forms.CheckBox uxStemming;
        private System.Windows.Forms.Label uxCollationLabel;
        private System.Windows.Forms.ComboBox uxCollation;

        #endregion
    }
}
