using System;
using System.Collections.Generic;
using System.Drawing;
using iTextSharp.text.pdf;

namespace Obnevio.QuickFields.Processes.PDF
{
    /// <summary>
    /// The kind of a PDF form field, numbered as the PDF reader numbers them; Unknown is a field
    /// whose kind could not be told.
    /// </summary>
    public enum PDFFieldType
    {
        None = 0,
        PushButton = 1,
        CheckBox = 2,
        RadioButton = 3,
        Text = 4,
        List = 5,
        Combo = 6,
        Signature = 7,
        Unknown = 255
    }

    /// <summary>
    /// A form field as read from a PDF file: name, kind, value, and where its first widget sits.
    /// </summary>
    public class PDFField
    {
        public string Name { get; set; }
        public PDFFieldType Type { get; set; }
        public string Value { get; set; }
        /// <summary>1-based page of the field's first widget; 0 when it has none.</summary>
        public int Page { get; set; }
        /// <summary>The widget's box in PDF points, measured from the page's lower-left corner.</summary>
        public RectangleF Bounds { get; set; }
    }

    /// <summary>
    /// The form fields of a PDF file, read when the collection is made, less the kinds to ignore.
    /// </summary>
    public class PDFFieldCollection : List<PDFField>, IDisposable
    {
        public PDFFieldCollection(string fileName, IEnumerable<PDFFieldType> typesToIgnore, byte[] password)
        {
            List<PDFFieldType> ignored = new List<PDFFieldType>(typesToIgnore ?? new PDFFieldType[0]);
            PdfReader reader = PDFUtility.OpenReader(fileName, password);
            try
            {
                AcroFields form = reader.AcroFields;
                foreach (string name in form.Fields.Keys)
                {
                    int kind = form.GetFieldType(name);
                    PDFFieldType type = Enum.IsDefined(typeof(PDFFieldType), kind) ? (PDFFieldType)kind : PDFFieldType.Unknown;
                    if (ignored.Contains(type))
                        continue;
                    PDFField field = new PDFField { Name = name, Type = type, Value = form.GetField(name) };
                    // Positions come as page, left, bottom, right, top for each widget.
                    float[] positions = form.GetFieldPositions(name);
                    if (positions != null && positions.Length >= 5)
                    {
                        field.Page = (int)positions[0];
                        field.Bounds = RectangleF.FromLTRB(positions[1], positions[2], positions[3], positions[4]);
                    }
                    Add(field);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
