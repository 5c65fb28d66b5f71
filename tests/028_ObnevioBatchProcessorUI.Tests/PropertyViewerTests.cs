using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.UI.Properties;
using Xunit;

namespace Obnevio.BatchProcessor.UI.Tests
{
    public class PropertyViewerTests
    {
        /// <summary>The property viewer of the capture program's window; the test reaches its panels as the user does.</summary>
        private sealed class OpenPropertyViewer : PropertyViewer
        {
            /// <summary>
            /// Exposes the protected panel container so the test can reach a property's panel.
            /// </summary>
            public PropertyEditPanelContainer Panels
            {
                get { return this.PropertiesControl; }
            }
        }

        [Fact]
        public void TheSelectedItemsPropertiesAreShownAndAnEditReachesTheItem()
        {
            DocumentClass invoice = TestHost.StartWithDocumentClass("Invoice");
            invoice.DocumentLength = 3;
            BPManager.Instance.CurrentItem = invoice;
            using (MainForm form = new MainForm(null, null))
            {
                OpenPropertyViewer viewer = new OpenPropertyViewer();
                viewer.Dock = DockStyle.Fill;
                form.Controls.Add(viewer);
                TestHost.ShowMainForm(form);
                // The viewer is registered with BPManager before its item is set.
                BPManager.Instance.PropertyViewer = viewer;
                viewer.Item = invoice;
                Application.DoEvents();

                // Showing the item must not change it.
                Assert.Equal(3, invoice.DocumentLength);
                Assert.Same(invoice, viewer.Item);
                Assert.True(viewer.PropertiesMode);
                PropertyEditPanel length = viewer.Panels.FindPropertyPanel("DocumentLength");
                Assert.NotNull(length);
                Assert.Equal(3, Convert.ToInt32(length.EditControl.Value));

                // Setting the edit control alone leaves the item as it is; only Save writes 5 to
                // it, with the panel selected as after a user edit.
                length.EditControl.Value = 5;
                viewer.Panels.SelectedProperty = length;
                viewer.Save();
                Assert.Equal(5, invoice.DocumentLength);

                // a change made to the item elsewhere shows on reload
                invoice.DocumentLength = 2;
                // Reloading refills the same panel object with the item's current value, 2.
                viewer.Load(false);
                Assert.Equal(2, Convert.ToInt32(length.EditControl.Value));
            }
        }
    }
}
