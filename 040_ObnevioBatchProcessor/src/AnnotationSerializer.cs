using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel;
using System.IO;

namespace Obnevio.BatchProcessor
{
    /// <summary>
    /// Used to serialize and deserialize annotations to a file
    /// </summary>
    public class AnnotationSerializer
    {
        /// <summary>
        /// This value is written as the Version attribute on every save. Open copies whatever
        /// version the file holds, not this one.
        /// </summary>
        public static int ANN_FILE_VERSION = 8000;  // allows for updates if the file format ever changes

        private string file;
        private StampAnnotationImageDataCallback stampCallback;
        private object callbackdata;

        /// <summary>
        /// Creates an AnnotationSerializer to the passed in file path
        /// </summary>
        /// <param name="file">Path to a serialized annotations file</param>
        public AnnotationSerializer(string file) : this(file, true)
        {

        }

        public AnnotationSerializer(string file, StampAnnotationImageDataCallback stampCallback, object callbackData) : this(file, true, stampCallback, callbackData)
        {
        }

        /// <summary>
        /// Creates an AnnotationSerializer for the passed in file path
        /// </summary>
        /// <param name="file">Path to a serialized annotations file</param>
        /// <param name="open">Whether or not to open the file immediately</param>
        public AnnotationSerializer(string file, bool open) : this(file,open, null, null)
        {
        }

        /// <summary>
        /// The annotations held in the AnnotationSerializer
        /// </summary>
        public List<Annotation> Annotations=new List<Annotation>();

        public AnnotationSerializer(string file, bool open, StampAnnotationImageDataCallback stampCallback, object callbackData)
        {
            this.file = file;
            this.stampCallback = stampCallback;
            this.callbackdata = callbackData;

            // When open is false, Annotations stays empty until Open is called.
            if (open)
                this.Open();
        }

        /// <summary>
        /// The callback receives the callbackData passed to the constructor, unchanged, along with
        /// each loaded stamp.
        /// </summary>
        public delegate void StampAnnotationImageDataCallback(object callbackData, StampAnnotation annotation);
        /// <summary>
        /// Creates an AnnotationSerializer and saves the annotations to the passed in file path immediately
        /// </summary>
        /// <param name="file">Path to a serialized annotations file</param>
        /// <param name="annotations">The IEnumerable that contains the Annotations to be saved</param>
        public AnnotationSerializer(string file, IEnumerable<Annotation> annotations)
        {
            // This constructor writes the file at once. No stamp callback is set, so a later Open
            // on this instance never calls one.
            this.Annotations = new List<Annotation>(annotations);
            this.file = file;
            this.Save();
        }

        /// <summary>
        /// Adds annotations to this AnnotationSerializer. 
        /// </summary>
        /// <param name="annotations">The IEnumerable that contains the Annotations to be saved</param>
        public void AddAnnotations(IEnumerable<Annotation> annotations)
        {
            // Annotations is a public field and may have been set to null, so a fresh list is
            // built in that case.
            if (this.Annotations == null)
                this.Annotations = new List<Annotation>(annotations);
            else
                this.Annotations.AddRange(annotations);
        }

        /// <summary>
        /// Closes the file. Make sure to call this before deleting the file.
        /// </summary>
        public void Close()
        {
            // Close only writes the current list back to the file.
            Save();
        }

        /// <summary>
        /// Saves the annotations to the hard drive (I.E. Serializes them)
        /// </summary>
        private void Save()
        {
            //write to a temporary file first
            string tempFile = file + ".tmp";
            File.Delete(tempFile);

            // A leftover temporary file is removed so SaveAs writes a fresh document. The old file
            // is only replaced once the new content has been fully written.
            Interop.BPINTERFACES10Lib.IBPXMLMarkup xml = new BPXMLMarkup();

            xml.WriteStartElement("Annotations", "");
            xml.WriteAttribute("Version", Convert.ToString(ANN_FILE_VERSION));

            //loop through each of the annotations and write them
            for (int i = 0; i < this.Annotations.Count; i++)
            {
                // Annotations whose ShouldSave is false are left out of the file, so a later Open
                // cannot bring them back.
                Annotation ann = this.Annotations[i];

                //only save it if it's a type that should be saved
                if(ann.ShouldSave)
                    ann.Save(xml);
            }

            xml.WriteEndElement();

            xml.SaveAs(tempFile);

            if (File.Exists(file))
                File.Replace(tempFile, file, null);
            else
                File.Move(tempFile, file);
        }

        /// <summary>
        /// Opens the AnnotationSerializer file
        /// </summary>
        public void Open()
        {
            Interop.BPINTERFACES10Lib.IBPXMLMarkup xml = new BPXMLMarkup();

            xml.OpenFile(file);

            //read all the annotations from the XML
            if (xml.FindElement("Annotations"))
            {
                //find the version
                string ver = xml.ReadAttribute("Version");
                // The file's version is set on the reader before any annotation loads, so each
                // Load call can adapt to the format it is reading.
                xml.Version = ver;

                // Loaded annotations are appended to the existing list, so calling Open twice
                // holds every annotation twice.
                if (xml.FindElement("Annotation"))
                {
                    do
                    {
                        string type = xml.ReadAttribute("Type");

                        Annotation ann = null;

                        // A Type value that is not numeric text makes Convert.ToInt32 throw and
                        // aborts the whole load. A number that matches no case below leaves ann
                        // null, so that element is skipped.
                        int t = Convert.ToInt32(type);

                        bool isStamp=false;

                        switch(t)
                        {
                            case (int)AnnotationType.Redaction: ann = new RedactionAnnotation(); break;
                            // Highlight, Link and Hyperlink entries are all rebuilt as the same
                            // LinkedAnnotation class.
                            case (int)AnnotationType.Highlight:
                            case (int)AnnotationType.Link:
                            case (int)AnnotationType.Hyperlink: ann = new LinkedAnnotation(); break;
                            case (int)AnnotationType.StickyNote: ann = new StickyNoteAnnotation(); break;
                            case (int)AnnotationType.Attachment: ann = new AttachmentAnnotation(); break;
                            case (int)AnnotationType.Textbox: ann = new TextboxAnnotation(); break;
                            case (int)AnnotationType.MoveTo: ann = new BitmapAnnotation(); break;
                            case (int)AnnotationType.Line: ann = new LineAnnotation(); break;
                            case (int)AnnotationType.Rectangle: ann = new RectangleAnnotation(); break;
                            case (int)AnnotationType.Polyline:
                            case (int)AnnotationType.FreehandLine: ann = new VectorAnnotation(); break;
                            case (int)AnnotationType.Callout: ann = new CalloutAnnotation(); break;
                            case (int)AnnotationType.Stamp:
                                ann = new StampAnnotation(); 
                                isStamp=true;
                                break;
                        }

                        if (ann != null)
                        {
                            ann.Load(xml);
                            // Loaded annotations form a read-only overlay. They stay selectable so
                            // the user can still delete them.
                            ann.CanBeSelected = true; // make sure the loadeds annotation can be selected to be deleted
                            ann.IsReadOnly = true; //don't want to allow annotations to be editted, if we're treating this as an overlay
                        }

                        // The callback runs after Load, so it sees the stamp data read from the
                        // file. It also runs before the annotation is added to the list.
                        if (isStamp && stampCallback!=null)
                        {
                            //make sure it's only used when it's not an "Add New Image" annotation
                            StampAnnotation stampAnnotation = ann as StampAnnotation;
                            // An Id of -1 marks an "Add New Image" stamp, and such stamps never
                            // reach the callback.
                            if (stampAnnotation.CommonStampData != null && stampAnnotation.CommonStampData.Id != -1)
                            {
                                stampCallback(this.callbackdata, ann as StampAnnotation);
                            }
                        }

                        if (ann != null)
                            this.Annotations.Add(ann);

                    } while (xml.FindSibling("Annotation"));
                }
            }

            // The reader is closed only on this path. An exception thrown during the load skips
            // this call.
            xml.Close();
        }
    }//AnnotationSerializer class
}//Obnevio.BatchProcessor namespace
