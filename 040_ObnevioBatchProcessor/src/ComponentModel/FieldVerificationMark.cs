using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.ComponentModel
{
    /// <summary>How a field's value stands after a verification (a lookup or a check by a revision process).</summary>
    public enum FieldVerificationStatus
    {
        None,
        Verified,
        Failed,
        Warning,
        // The name the revision process of Obnevio.QuickFields.Processes gives a field that did not pass verification.
        Suspect = Failed
    }

    /// <summary>
    /// A mark a verification leaves on a field: which verification (its mark id), the text it shows and the
    /// status. A field holds at most one mark per mark id.
    /// </summary>
    [Serializable]
    public class FieldVerificationMark
    {
        public FieldVerificationMark(string markId, string mark, FieldVerificationStatus status)
        {
            MarkId = markId;
            Mark = mark;
            Status = status;
        }

        public string MarkId { get; }
        public string Mark { get; }
        public FieldVerificationStatus Status { get; }
    }

    /// <summary>The marks of one field, by mark id.</summary>
    [Serializable]
    public class FieldVerificationMarkMap : Dictionary<string, FieldVerificationMark>
    {
    }

    /// <summary>The marks of the fields of a document, by field name.</summary>
    [Serializable]
    public class FieldVerificationMap : Dictionary<string, FieldVerificationMarkMap>
    {
        /// <summary>Gives the field a copy of the marks.</summary>
        public void Assign(string fieldName, FieldVerificationMarkMap marks)
        {
            FieldVerificationMarkMap copy = new FieldVerificationMarkMap();
            if (marks != null)
            {
                foreach (KeyValuePair<string, FieldVerificationMark> mark in marks)
                    copy[mark.Key] = mark.Value;
            }
            this[fieldName] = copy;
        }
    }
}
