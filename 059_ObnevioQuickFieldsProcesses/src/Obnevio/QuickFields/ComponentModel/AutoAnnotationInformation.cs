using System;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.QuickFields.ComponentModel.Design;
using Obnevio.Project;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// Settings for one auto annotation: a name, a display description and a regular expression the
    /// annotation value must match.
    /// </summary>
    [Serializable]
    [PrimitiveSerializable]
    [MemberwiseSerializable]
    public class AutoAnnotationInformation : System.ICloneable
    {
        private string name;
        private string description;
        private string regExp;
        private bool matchCase;

        #region Public Constructors

        /// <summary>
        /// Create a sructure containing the information about an Auto Annotation.
        /// This is the same regardless of where the annotation is (searched) on the page.
        /// </summary>
        public AutoAnnotationInformation()
        {
            name = String.Empty;
            description = String.Empty;
            regExp = String.Empty;
            // A new annotation matches case by default.
            matchCase = true;
        }

        /// <summary>
        /// Create a sructure containing the information about an Auto Annotation.
        /// This is the same regardless of where the annotation is (searched) on the page.
        /// </summary>
        /// <param name="name">The name of the annotation, used internally to identify the annotation</param>
        /// <param name="description">A description, used for displaying to the user</param>
        /// <param name="regexp">A regular expression, the value of the annotation must evaluate to true for this regular expression </param>
        /// <param name="matchCase">The case sensitivity of the regular expression search</param>
        public AutoAnnotationInformation(string name, string description, string regexp, bool matchCase)
        {
            // Values are stored as given, null included.
            this.name = name;
            this.description = description;
            this.regExp = regexp;
            this.matchCase = matchCase;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The Name used internally to identify annotation names
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// A description, used for displaying to the user
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// A regular expression, the value of the annotation must evaluate to true for this regular expression
        /// </summary>
        public string RegExp
        {
            get { return regExp; }
            set { regExp = value; }
        }

        /// <summary>
        /// True if the regular expression search is case sensitive.
        /// </summary>
        public bool MatchCase
        {
            get { return matchCase; }
            set { matchCase = value; }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Returns a new instance with the same field values; strings are immutable, so sharing
        /// them between copies is harmless.
        /// </summary>
        public object Clone()
        {
            return new AutoAnnotationInformation
            {
                Name = name,
                Description = description,
                RegExp = regExp,
                matchCase = matchCase
            };
        }

        #endregion
    }
}
