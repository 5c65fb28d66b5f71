// Stand-in for the Office object model (Microsoft.Office.Interop.PowerPoint): ApplicationClass is a plain working
// stand-in for PowerPoint itself. A presentation is a file on disk whose text holds its slides (split by form feeds),
// each slide one text shape; its properties are kept beside it (office.dll OfficeDocumentPropertyStore). No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class ApplicationClass : Application, Presentations
    {
        private readonly List<PresentationClass> presentations = new List<PresentationClass>();
        private PresentationClass active;

        public event EApplication_NewPresentationEventHandler NewPresentation;
        public event EApplication_PresentationOpenEventHandler PresentationOpen;
        public event EApplication_PresentationBeforeCloseEventHandler PresentationBeforeClose;
        public event EApplication_PresentationSaveEventHandler PresentationSave;
        public event EApplication_WindowActivateEventHandler WindowActivate;

        public string Name { get { return "Microsoft PowerPoint"; } }
        public string Version { get { return "16.0"; } }
        public string Caption { get; set; } = "PowerPoint";
        /// <summary>
        /// Always 0 here, where PowerPoint gives the handle of its main window.
        /// </summary>
        public int HWND { get { return 0; } }
        public MsoTriState Visible { get; set; }
        public PpAlertLevel DisplayAlerts { get; set; } = PpAlertLevel.ppAlertsAll;
        public Presentations Presentations { get { return this; } }
        public DocumentWindow ActiveWindow { get { return active; } }

        public Presentation ActivePresentation
        {
            get
            {
                if (active == null)
                    throw new COMException("No presentation is open.");
                return active;
            }
        }

        /// <summary>Makes a presentation the active one, as a user clicking its window would.</summary>
        public void ActivatePresentation(Presentation presentation)
        {
            active = (PresentationClass)presentation;
            WindowActivate?.Invoke(active, active);
        }

        int Presentations.Count { get { return presentations.Count; } }

        Presentation Presentations.this[object Index] { get { return presentations[Convert.ToInt32(Index) - 1]; } }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return presentations.ToList().GetEnumerator();
        }

        Presentation Presentations.Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            string path = Path.GetFullPath(FileName);
            if (!File.Exists(path))
                throw new COMException("PowerPoint can't open " + path + ".");
            PresentationClass presentation = new PresentationClass(this, path, ReadOnly == MsoTriState.msoTrue);
            presentations.Add(presentation);
            PresentationOpen?.Invoke(presentation);
            if (WithWindow != MsoTriState.msoFalse)
                ActivatePresentation(presentation);
            return presentation;
        }

        Presentation Presentations.Add(MsoTriState WithWindow)
        {
            PresentationClass presentation = new PresentationClass(this, null, false);
            presentations.Add(presentation);
            NewPresentation?.Invoke(presentation);
            if (WithWindow != MsoTriState.msoFalse)
                ActivatePresentation(presentation);
            return presentation;
        }

        internal void Saved(PresentationClass presentation)
        {
            PresentationSave?.Invoke(presentation);
        }

        internal bool BeforeClose(PresentationClass presentation)
        {
            bool cancel = false;
            PresentationBeforeClose?.Invoke(presentation, ref cancel);
            return cancel;
        }

        internal void Closed(PresentationClass presentation)
        {
            presentations.Remove(presentation);
            if (active == presentation)
                active = presentations.LastOrDefault();
        }
    }

    /// <summary>A stand-in presentation: a file on disk, one slide per form-feed-separated part. It is also its only window.</summary>
    public class PresentationClass : Presentation, DocumentWindow, Selection, Slides
    {
        private static int untitled;
        private readonly ApplicationClass application;
        private readonly OfficeDocumentPropertyStore properties;
        private readonly List<SlideClass> slides = new List<SlideClass>();
        private byte[] originalBytes;

        internal PresentationClass(ApplicationClass application, string path, bool readOnly)
        {
            this.application = application;
            ReadOnly = readOnly ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            if (path == null)
            {
                Name = "Presentation" + (++untitled);
                FullName = Name;
                properties = new OfficeDocumentPropertyStore(Name);
            }
            else
            {
                FullName = path;
                Name = Path.GetFileName(path);
                originalBytes = File.ReadAllBytes(path);
                foreach (string text in Encoding.UTF8.GetString(originalBytes).Split('\f'))
                    slides.Add(new SlideClass(this, text));
                properties = new OfficeDocumentPropertyStore(Path.GetFileNameWithoutExtension(path));
                properties.Load(path);
            }
            Saved = MsoTriState.msoTrue;
        }

        public string Name { get; private set; }
        public string FullName { get; private set; }
        public MsoTriState Saved { get; set; }
        public MsoTriState ReadOnly { get; private set; }
        public bool InMergeMode { get; private set; }
        public Application Application { get { return application; } }
        public Slides Slides { get { return this; } }
        public object BuiltInDocumentProperties { get { return properties.BuiltIn; } }
        public object CustomDocumentProperties { get { return properties.Custom; } }

        public void Save()
        {
            Write(FullName);
        }

        public void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
        {
            string path = Path.GetFullPath(FileName);
            Write(path);
            if (FileFormat == PpSaveAsFileType.ppSaveAsPDF)
                return;
            FullName = path;
            Name = Path.GetFileName(path);
            ReadOnly = MsoTriState.msoFalse;
        }

        private void Write(string path)
        {
            if (originalBytes != null)
                File.WriteAllBytes(path, originalBytes);
            else
                File.WriteAllText(path, string.Join("\f", slides.Select(s => s.Text.Text)), new UTF8Encoding(false));
            properties.Save(path);
            Saved = MsoTriState.msoTrue;
            // Raised after the file is written, where PowerPoint raises PresentationSave before it
            // saves.
            application.Saved(this);
        }

        /// <summary>Merges another presentation: its slides that this one lacks are added.</summary>
        public void Merge(string Path)
        {
            string[] mine = slides.Select(s => s.Text.Text).ToArray();
            foreach (string text in File.ReadAllText(Path).Split('\f').Where(t => !mine.Contains(t)))
                slides.Add(new SlideClass(this, text));
            InMergeMode = true;
            Changed();
        }

        public void AcceptAll()
        {
            InMergeMode = false;
        }

        public void Close()
        {
            if (application.BeforeClose(this))
                return;
            application.Closed(this);
        }

        internal void Changed()
        {
            originalBytes = null;
            Saved = MsoTriState.msoFalse;
        }

        // The presentation is its only window; the selection is the text of its last slide.
        string DocumentWindow.Caption { get { return Name + " - PowerPoint"; } }
        Presentation DocumentWindow.Presentation { get { return this; } }
        Selection DocumentWindow.Selection { get { return this; } }

        TextRange Selection.TextRange
        {
            get
            {
                // With no slides, reading the selection adds an empty slide, where PowerPoint adds
                // none.
                if (slides.Count == 0)
                    slides.Add(new SlideClass(this, ""));
                return slides[slides.Count - 1].Text;
            }
        }

        int Slides.Count { get { return slides.Count; } }
        Slide Slides.this[object Index] { get { return slides[Convert.ToInt32(Index) - 1]; } }
        IEnumerator IEnumerable.GetEnumerator() { return slides.ToList().GetEnumerator(); }
    }

    /// <summary>A slide holding one text shape; it has no notes page.</summary>
    internal class SlideClass : Slide, Shapes, Shape, TextFrame
    {
        public SlideClass(PresentationClass presentation, string text)
        {
            Text = new TextRangeClass(presentation, text);
        }

        public TextRangeClass Text { get; }
        public Shapes Shapes { get { return this; } }
        /// <summary>
        /// Always null here, where PowerPoint gives every slide a notes page.
        /// </summary>
        public SlideRange NotesPage { get { return null; } }
        int Shapes.Count { get { return 1; } }
        /// <summary>
        /// Any index gives the one shape, where PowerPoint rejects an index out of range.
        /// </summary>
        Shape Shapes.this[object Index] { get { return this; } }
        IEnumerator IEnumerable.GetEnumerator() { return new object[] { this }.GetEnumerator(); }
        MsoTriState Shape.HasTextFrame { get { return MsoTriState.msoTrue; } }
        TextFrame Shape.TextFrame { get { return this; } }
        MsoTriState TextFrame.HasText { get { return Text.Text.Length > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse; } }
        TextRange TextFrame.TextRange { get { return Text; } }
    }

    internal class TextRangeClass : TextRange
    {
        private readonly PresentationClass presentation;
        private string text;

        public TextRangeClass(PresentationClass presentation, string text)
        {
            this.presentation = presentation;
            this.text = text;
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; presentation.Changed(); }
        }

        public TextRange InsertAfter(string NewText)
        {
            Text = text + NewText;
            // Returns the whole range, where PowerPoint returns just the appended text.
            return this;
        }
    }
}
