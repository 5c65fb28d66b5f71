/*
 * Adds up to two field verbs for a field: a constrained verb when a regex is set and a required
 * verb when the field is required. Both overloads apply the same two tests and hand the work to
 * AddConstrainedVerb and AddRequiredVerb. Each of these builds a FieldVerb with a FieldContext, an
 * image key, a rank and a tooltip. ResolveFieldVerbImage turns those image keys into 16x16
 * bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Serves as the functional backend for the Field Verbs. Here each field is checked 
    /// for a regular expression constraint and for whether it is required.
    /// </summary>
    public class StandardFieldVerbDesigner : FieldVerbDesigner.FieldVerbDesignerBase
    {
        #region Overrides

        /// <summary>
        /// The two tests are independent, so a required field with a regex gets both verbs.
        /// </summary>
        protected override void CheckAndAddFieldVerb(FieldProperties field, IDocument document, BPItemDesigner designer, List<FieldVerb> verbs)
        {
            if (field != null && !String.IsNullOrEmpty(field.Regex)) 
            {
                AddConstrainedVerb(field, document, designer, verbs);
            }

            if (field != null && field.IsRequired) 
            {
                AddRequiredVerb(field, document, designer, verbs);
            }
        }


        /// <summary>
        /// Same tests as the document overload; the verbs are tied to the session item instead of a
        /// document.
        /// </summary>
        protected override void CheckAndAddFieldVerb(FieldProperties field, DocumentClass documentClass, ISessionItem item, BPItemDesigner designer, List<FieldVerb> verbs)
        {
            if (field != null)
            {
                if (!String.IsNullOrEmpty(field.Regex))
                {
                    AddConstrainedVerb(field, item, designer, verbs);
                }
                if (field.IsRequired)
                {
                    AddRequiredVerb(field, item, designer, verbs);
                }
            }
        }

        protected virtual void AddConstrainedVerb(FieldProperties field, ISessionItem sessionItem, BPItemDesigner designer, List<FieldVerb> verbs)
        {
            FieldContext context = new FieldContext(field, sessionItem, designer);

            // The verb name matches the image key that ResolveFieldVerbImage resolves; its rank is
            // 20, against 10 for the required verb.
            FieldVerb docFieldVerb = new FieldVerb("ConstrainedVerb", context);
            docFieldVerb.Enabled = true;
            docFieldVerb.ImageKey = "ConstrainedVerb";
            docFieldVerb.SuggestedRank = 20;

            if (String.IsNullOrEmpty(field.Regex))
            {
                docFieldVerb.ToolTipText = String.Format(Resources.FieldVerbConstraint_Message, field.Regex, Environment.NewLine, Resources.FieldVerbConstraint_NoCustomError);
            }
            else
            {
                docFieldVerb.ToolTipText = String.Format(Resources.FieldVerbConstraint_Message, field.Regex, Environment.NewLine, field.Regex);
            }
            verbs.Add(docFieldVerb);
        }

        protected virtual void AddRequiredVerb(FieldProperties field, ISessionItem sessionItem, BPItemDesigner designer, List<FieldVerb> verbs)
        {
            FieldContext context = new FieldContext(field, sessionItem, designer);

            // Uses the same name and image key pair as ResolveFieldVerbImage expects, with rank 10
            // and a fixed tooltip.
            FieldVerb docFieldVerb = new FieldVerb("RequiredVerb", context);
            docFieldVerb.Enabled = true;
            docFieldVerb.ImageKey = "RequiredVerb";
            docFieldVerb.SuggestedRank = 10;

            docFieldVerb.ToolTipText = Resources.FieldVerbConstraint_Required;
            verbs.Add(docFieldVerb);
        }

        public override Image ResolveFieldVerbImage(string key)
        {
            if (key == "ConstrainedVerb")
            {
                // Each call builds a new bitmap from a 16x16 icon resource; the icon is disposed
                // after conversion, and the returned bitmap belongs to the caller.
                using (var icon = new Icon(Resources.FieldVerbConstraint, new Size(16,16)))
                {
                    return icon.ToBitmap();
                }
            }
            else if (key == "RequiredVerb")
            {
                using (var icon = new Icon(Resources.FieldVerbRequired, new Size(16, 16)))
                {
                    return icon.ToBitmap();
                }
            }
            // Keys other than the two verb keys give null.
            return null;
        }

        #endregion
    }
}
