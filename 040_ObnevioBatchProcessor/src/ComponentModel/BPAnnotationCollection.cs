/*
 * Extends AnnotationCollection with an owner held only through a weak reference, an optional
 * properties template, and plain name, text and visibility settings that start as empty, empty and
 * visible. Because the owner is held weakly, this collection does not keep the owner from being
 * collected.
 */
using System.Xml.Serialization;
using Obnevio.BatchProcessor.ComponentModel.Annotations;
using Obnevio.BatchProcessor.ComponentModel.Design;

namespace Obnevio.BatchProcessor.ComponentModel
{
    public class BPAnnotationCollection : AnnotationCollection
    {
        /// <summary>
        /// Stays null when the constructor is given a null owner. Owner then returns null, just as
        /// it does for an owner that has been collected.
        /// </summary>
        private System.WeakReference owner = null;
        private AnnotationPropertiesTemplate template = null;


        private string name = string.Empty;
        private string text = string.Empty;
        private bool visible = true;


        public BPAnnotationCollection(object owner)
        {
            if (owner != null)
                this.owner = new System.WeakReference(owner);
        }

        public BPAnnotationCollection(object owner, AnnotationPropertiesTemplate template)
            : this(owner)
        { this.template = template; }

        public object Owner
        {
            get
            {
                if (owner != null && owner.IsAlive)
                    return owner.Target;
                else
                    return null;
            }
        }


        public AnnotationPropertiesTemplate Template
        {
            get { return this.template; }
            set { this.template = value; }
        }







        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
        }

    }
}
