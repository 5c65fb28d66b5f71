/*
 * Plots, for each schedule of a SessionAnalysis, a line of PPM values against the start times of
 * that schedule's instances. It builds on AnalysisTabPage and sets up three of its buttons.
 * Button1 switches between the chart and a filter panel. Button2 opens a print dialog but starts
 * disabled. Button3 asks the analysis to remove this view and is shown only when allowRemove is
 * true. OnLoad fills the filter list with the analysis's schedules. Each toggle rebuilds every
 * chart series from the current filter before swapping which control is visible.
 */
using Obnevio.QuickFields.Agent.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Obnevio.QuickFields.Agent.UI.Analysis
{
    /// <summary>
    /// Chart view provides a view of key data over time.
    /// </summary>
    public class ChartView : AnalysisTabPage
    {
        /// <summary>
        /// Builds a view without a remove button by passing allowRemove as false.
        /// </summary>
        internal ChartView( SessionAnalysis analysis )
            : this( analysis, false )
        {
        }

        internal ChartView( SessionAnalysis analysis, bool allowRemove )
        {
            // The base constructor has already created and tagged the four buttons, so the
            // SetButtonProperties calls below can find them; this call adds the chart and the
            // filter panel.
            InitializeComponent();

            this.analysis = analysis;

            //set the button properties
            SetButtonProperties(AnalysisTabPageButton.Button1, 
                                    true,
                                    true, 
                                    "Chart", 
                                    HandleToggleView );
            // The print button is made visible but disabled; the public GetButton lets other code
            // reach it later.
            SetButtonProperties(AnalysisTabPageButton.Button2, 
                                    true,
                                    false, 
                                    Resources.Analysis_Save, 
                                    HandlePrintClicked );

            // When allowRemove is false the button is both hidden and disabled; the click handler
            // is attached either way.
            SetButtonProperties(AnalysisTabPageButton.Button3, 
                                    allowRemove,
                                    allowRemove, 
                                    Resources.Analysis_Remove, 
                                    HandleRemoveClicked);

            // One PrintDocument is kept for the life of the view and reused by every print dialog,
            // so its handlers are subscribed only once, here.
            printer = new PrintDocument();
            printer.PrintPage += HandlePagePrinted;
            printer.EndPrint += HandlePrintFinished;
        }
     
        protected override void OnLoad( EventArgs e )
        {
            //initialize schedule filter on load.
            IEnumerable<Schedule> schedules = analysis.GetSchedules();

            foreach (Schedule schedule in schedules)
            {
                // Display pairs the schedule with its name for the list text; GetSelectedSchedules
                // later takes the schedule back out through display.Value.
                Display<Schedule> display = new Display<Schedule>(schedule, schedule.name );

                uxSchedules.Items.Add(display);
            }

            // The base is called after the list is filled, so Load subscribers see a populated
            // list.
            base.OnLoad( e );
        }


        #region UI Event Handlers

        /// <summary>
        /// Toggles between chart and filter controls.
        /// </summary>
        private void HandleToggleView( object sender, EventArgs empty )
        {
            //apply any filter changes before we display the chart.
            ApplyFilter();

            // The two visibilities are flipped independently, so they stay opposite only as long
            // as they start opposite.
            this.uxChart.Visible = !this.uxChart.Visible;
            this.uxFilterPanel.Visible = !this.uxFilterPanel.Visible;
        }

        #endregion UI Event Handlers


        /// <summary>
        /// Applys the filter fromt he schedules UI to the chart control.
        /// </summary>
        private void ApplyFilter()
        {
            // Series are cleared and rebuilt on every toggle, so unchecked schedules drop out and
            // repeated toggles add no duplicate lines.
            this.uxChart.Series.Clear();

            IEnumerable<Schedule> selectedSchedules = GetSelectedSchedules();

            foreach (Schedule schedule in selectedSchedules)
            {
                IEnumerable<InstanceDetails> instances = analysis.GetInstanceDetails(schedule);

                Series series = new Series( schedule.name );
                series.ChartType = SeriesChartType.Line;
                series.XAxisType = AxisType.Primary;
                series.XValueType = ChartValueType.DateTime;
                series.YValueType = ChartValueType.Int32;
                series.MarkerStyle = MarkerStyle.Circle;

                foreach (InstanceDetails instance in instances)
                {
                    // Instances without the HasResults flag add no point, but a schedule with none
                    // still adds an empty series.
                    if ( (instance.flags & InstanceDetailsFlags.HasResults ) == InstanceDetailsFlags.HasResults )
                    {
                        // The result is rendered as display text in PPM and then parsed; text such
                        // as "12.5" fails Int32.TryParse, which leaves ppm at 0, so that point is
                        // plotted at zero.
                        string xValue = StringConvert.ConvertResultValueForDisplay(analysis.GetResults(instance), "PPM");

                        int ppm = 0;
                        Int32.TryParse(xValue, out ppm);

                        DataPoint point = new DataPoint();
                        point.ToolTip = instance.startTime.ToShortTimeString();
                        point.Label = instance.startTime.ToLocalTime().ToShortTimeString();
                        point.BackHatchStyle = ChartHatchStyle.Cross;
                    
                    
                        // X is the instance start time on a DateTime axis, and Y is the parsed ppm
                        // value.
                        point.SetValueXY(instance.startTime, ppm);
                        series.Points.Add(point);
                    }

                }

                this.uxChart.Series.Add( series );
            }
        }

        /// <summary>
        /// Returns every listed schedule when uxAllSchedules is checked, and only the checked ones
        /// otherwise; an empty result leaves the chart with no series.
        /// </summary>
        private IEnumerable<Schedule> GetSelectedSchedules()
        {
            List<Schedule> list = new List<Schedule>();

            if (this.uxAllSchedules.Checked)
            {
                foreach (Display<Schedule> display in uxSchedules.Items)
                {
                    list.Add(display.Value);
                }
            }
            else
            {
                //retrieve schedules from UI

                //workaround to prevent the list from firing a change
                this.uxSchedules.Enabled = false;

                foreach (Display<Schedule> display in this.uxSchedules.CheckedItems)
                {
                    list.Add(display.Value);
                }

                // Re-enabled unconditionally, since this branch runs only when uxAllSchedules is
                // not checked.
                this.uxSchedules.Enabled = true;
            }

            return list;
        }

        private void HandleRemoveClicked( object sender, EventArgs empty )
        {
            // Removal is left to the SessionAnalysis, which receives this view.
            analysis.Remove( this );
        }

        private void HandlePrintClicked( object sender, EventArgs empty )
        {
            // The dialog is disposed after use, while the printer it edits is kept, so printer
            // choices carry over to the next print.
            using ( PrintDialog dialog = new PrintDialog() )
            {
                dialog.Document = printer;
                dialog.UseEXDialog = true;

                if (dialog.ShowDialog( this ) == DialogResult.OK )
                {
                    // Print raises PrintPage for each page and then EndPrint, which go to the two
                    // handlers below.
                    printer.Print();
                }
            }
        }

        private void HandlePagePrinted( object sender, PrintPageEventArgs e )
        {
        }

        private void HandlePrintFinished( object sender, PrintEventArgs e )
        {
        }

        private void HandleSelectedSchedulesChecked( object sender, EventArgs e )
        {
            // Radio buttons in one panel exclude each other, so this runs on both switches and
            // ties the list's enabled state to the "selected" choice.
            this.uxSchedules.Enabled = uxSelectedSchedules.Checked;
        }


        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion

        /// <summary>
        /// The source of the schedules, instance details and results, and the owner that Remove is
        /// called on.
        /// </summary>
        private SessionAnalysis analysis;
        private PrintDocument printer;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataVisualization.Charting.Chart uxChart;
        private System.Windows.Forms.Panel uxFilterPanel;
        private System.Windows.Forms.CheckedListBox uxSchedules;
        private System.Windows.Forms.RadioButton uxSelectedSchedules;
        private System.Windows.Forms.RadioButton uxAllSchedules;

        #region Component Designer generated code

        /// <summary>
        /// Initialize control components.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartView));
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            this.uxChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.uxFilterPanel = new System.Windows.Forms.Panel();
            this.uxSchedules = new System.Windows.Forms.CheckedListBox();
            this.uxSelectedSchedules = new System.Windows.Forms.RadioButton();
            this.uxAllSchedules = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.uxChart)).BeginInit();
            this.uxFilterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxChart
            // 
            resources.ApplyResources(this.uxChart, "uxChart");
            chartArea1.Name = "ChartArea1";
            this.uxChart.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.uxChart.Legends.Add(legend1);
            this.uxChart.Name = "uxChart";
            // 
            // uxFilterPanel
            // 
            resources.ApplyResources(this.uxFilterPanel, "uxFilterPanel");
            this.uxFilterPanel.Controls.Add(this.uxSchedules);
            this.uxFilterPanel.Controls.Add(this.uxSelectedSchedules);
            this.uxFilterPanel.Controls.Add(this.uxAllSchedules);
            this.uxFilterPanel.Name = "uxFilterPanel";
            // 
            // uxSchedules
            // 
            resources.ApplyResources(this.uxSchedules, "uxSchedules");
            this.uxSchedules.FormattingEnabled = true;
            this.uxSchedules.Name = "uxSchedules";
            // 
            // uxSelectedSchedules
            // 
            resources.ApplyResources(this.uxSelectedSchedules, "uxSelectedSchedules");
            this.uxSelectedSchedules.Name = "uxSelectedSchedules";
            this.uxSelectedSchedules.UseVisualStyleBackColor = true;
            this.uxSelectedSchedules.CheckedChanged += new System.EventHandler(this.HandleSelectedSchedulesChecked);
            // 
            // uxAllSchedules
            // 
            resources.ApplyResources(this.uxAllSchedules, "uxAllSchedules");
            this.uxAllSchedules.Checked = true;
            this.uxAllSchedules.Name = "uxAllSchedules";
            this.uxAllSchedules.TabStop = true;
            this.uxAllSchedules.UseVisualStyleBackColor = true;
            // 
            // ChartView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxFilterPanel);
            this.Controls.Add(this.uxChart);
            this.Name = "ChartView";
            this.Controls.SetChildIndex(this.uxChart, 0);
            this.Controls.SetChildIndex(this.uxFilterPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.uxChart)).EndInit();
            this.uxFilterPanel.ResumeLayout(false);
            this.uxFilterPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
