using System.Collections.Generic;

namespace Obnevio.Metadata.ComponentModel
{
    /// <summary>
    /// A list of signatures with one of them selected, as the signature details page walks it.
    /// </summary>
    public class ObnevioSigDetails
    {
        public List<ObnevioSignatureInfo> Signatures { get; set; } = new List<ObnevioSignatureInfo>();

        public int SelectedIndex { get; set; }

        public SignatureDetailsDisplayOptions DisplayOption { get; set; }

        public bool HasNext()
        {
            return this.Signatures != null && this.SelectedIndex < this.Signatures.Count - 1;
        }

        public bool HasPrevious()
        {
            return this.Signatures != null && this.SelectedIndex > 0 && this.Signatures.Count > 0;
        }

        public void Next()
        {
            if (HasNext())
                this.SelectedIndex++;
        }

        public void Previous()
        {
            if (HasPrevious())
                this.SelectedIndex--;
        }

        /// <summary>
        /// Gets the selected signature, or null when the index is outside the list.
        /// </summary>
        public ObnevioSignatureInfo GetSelectedItem()
        {
            if (this.Signatures == null || this.SelectedIndex < 0 || this.SelectedIndex >= this.Signatures.Count)
                return null;
            return this.Signatures[this.SelectedIndex];
        }
    }
}
