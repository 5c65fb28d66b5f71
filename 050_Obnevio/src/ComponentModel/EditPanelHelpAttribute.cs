/*
 * Two help attributes. The first allows one instance per target and holds a title and a text. The
 * second allows multiple instances and adds an example, a rank and a settable ExampleLink.
 * Equality and hashing read the public virtual getters, so a subclass that overrides them is
 * compared by what it shows. Each class has a Default instance built with empty strings.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.ComponentModel
{
    /// <summary>
    /// Attribute used to specify help information about an object.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class EditPanelHelpAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form gives empty title and text, which is what Default holds.
        /// </summary>
        public EditPanelHelpAttribute() : this(string.Empty, string.Empty) { }
        public EditPanelHelpAttribute(string title, string text) 
        {
            this.TitleValue = title;
            this.TextValue = text;
        }

        public virtual string Title
        {
            get { return TitleValue; }
        }

        public virtual string Text
        {
            get {
                return TextValue;
            }
        }

        protected string TitleValue
        {
            get { return title; }
            set {title = value; }
        }

        protected string TextValue
        {
            get { return text; }
            set { text = value; } 
        }

        /// <summary>
        /// Compares the Title and Text getters with ordinal string equality, and a null equals only
        /// a null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;

            EditPanelHelpAttribute other = obj as EditPanelHelpAttribute;
            return ((other != null) && (other.Title == Title && other.Text == Text));
        }

        /// <summary>
        /// Hashes the concatenated strings, where a null joins as empty. Equal attributes therefore
        /// always hash alike, while "ab"+"c" and "a"+"bc" also collide.
        /// </summary>
        public override int GetHashCode()
        {
            return (Title + Text).GetHashCode();
        }

        public static readonly EditPanelHelpAttribute Default = new EditPanelHelpAttribute();

        private string title;
        private string text;
    }

    /// <summary>
    /// Attribute used to specify help information about a property. Can
    /// contain a list of properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public class EditPanelHelpItemAttribute : Attribute
    {
        /// <summary>
        /// The rank defaults to int.MaxValue, the largest int.
        /// </summary>
        public EditPanelHelpItemAttribute() : this(string.Empty, string.Empty, string.Empty, int.MaxValue) { }
        public EditPanelHelpItemAttribute(string title, string text, int rank) 
            : this(title, text, string.Empty, rank) { }
        public EditPanelHelpItemAttribute(string title, string text, string example, int rank)
        {
            this.TitleValue = title;
            this.TextValue = text;
            this.ExampleValue = example;
            this.rank = rank;
        }

        public virtual string Title
        {
            get { return TitleValue; }
        }

        public virtual string Text
        {
            get
            {
                return TextValue;
            }
        }

        public virtual string Example
        {
            get
            {
                return ExampleValue;
            }
        }

        public virtual int Rank
        {
            get { return rank; }
        }

        /// <summary>
        /// Relative URL inside Help folder.
        /// </summary>
        public virtual string ExampleLink 
        {
            get { return exampleLink; }
            set { exampleLink = value; } 
        }

        protected string TitleValue
        {
            get { return title; }
            set { title = value; }
        }

        protected string TextValue
        {
            get { return text; }
            set { text = value; }
        }

        protected string ExampleValue 
        {
            get { return example; }
            set { example = value; }
        }

        /// <summary>
        /// Rank and ExampleLink are not compared, so two items that differ only in those still
        /// count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;

            EditPanelHelpItemAttribute other = obj as EditPanelHelpItemAttribute;
            return ((other != null) && (other.Title == Title && other.Text == Text && other.Example == Example));
        }

        /// <summary>
        /// Rank and ExampleLink are left out of the hash to match Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return (Title + Text + Example).GetHashCode();
        }

        public static readonly EditPanelHelpItemAttribute Default = new EditPanelHelpItemAttribute();

        private string title;
        private string text;
        private string example;
        private string exampleLink;
        /// <summary>
        /// Every constructor assigns rank, so this initializer is always overwritten.
        /// </summary>
        private int rank = int.MaxValue;
    }
}
