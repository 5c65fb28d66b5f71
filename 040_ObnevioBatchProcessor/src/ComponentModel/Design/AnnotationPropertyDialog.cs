using Obnevio;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using static Obnevio.UI.ControlWithTokens;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    public partial class AnnotationPropertyDialog : Obnevio.UI.LfBaseDialog
    {
        TextboxAnnotation annotation;

        public AnnotationPropertyDialog(TextboxAnnotation annotation) : base()
        {
            InitializeComponent();

            tb_text.Tokenized = true;
            TokenHelper.AddTokensToMenu(annotation, tb_text.TokenMenu);

            this.annotation = annotation;

            if (annotation.Text != null)
            {
                tb_text.Text = annotation.Text;
            }
        }

        /// <summary>
        /// Writes the edited text back and sizes the annotation; with no text the size is
        /// zeroed, otherwise it is set from the measured text of the box font.
        /// </summary>
        protected override bool OnHandleOK()
        {
            annotation.Text = tb_text.Text;

            if (string.IsNullOrEmpty(annotation.Text))
            {
                annotation.Height = 0;
                annotation.Width = 0;
            }
            else
            {

                // Measure text

                SizeF sizef = (SizeF)LfToolZoneTextPatch.MeasureInvocation.Invoke(null, new object[] { annotation.Text, tb_text.Font });

                // Adding 0.5 before the int cast rounds to nearest, e.g. a width of 41.6 becomes
                // 42 and 41.4 becomes 41.
                annotation.Width = (int)(sizef.Width + 0.5f);
                annotation.Height = (int)(sizef.Height + 0.5f);
            }

            return true;
        }

    }
}
