/*
 * Keeps a command's text and choice state and reports changes through events. CommandChoice adds a
 * selected object, a list of choices and a custom-edit flag, and each setter raises its event only
 * when the value actually changes.
 */
#region

using Obnevio.Collections;

#endregion

namespace Obnevio.Project
{
    public class CommandText : Command
    {
        private string selectedText;

        public event System.EventHandler TextChanged;

        public string SelectedText
        {
            get
            {
                return selectedText;
            }
            set
            {
                // String != compares contents, so assigning an equal string raises no TextChanged.
                if (selectedText != value)
                {
                    selectedText = value;
                    NotifyTextChanged();
                }
            }
        }

        protected void NotifyTextChanged()
        {
            // The event is null when nothing has subscribed, hence the check.
            if (TextChanged != null)
                TextChanged(this, System.EventArgs.Empty);
        }
    }

    public class CommandChoice : CommandText
    {
        private object selectedObject;
        private NoisyList<object> choices;
        private bool allowCustomEdit;

        public CommandChoice()
        {
            // The list is created once and never replaced, so callers may keep the reference that
            // Choices returns.
            this.choices = new NoisyList<object>();
        }

        public event System.EventHandler SelectionChanged;

        public object SelectedObject
        {
            get
            {
                return selectedObject;
            }
            set
            {
                // Since the field is typed object, != compares references, so equal boxed numbers
                // or distinct equal strings still raise SelectionChanged.
                if (selectedObject != value)
                {
                    selectedObject = value;
                    NotifySelectionChanged();
                }
            }
        }

        public NoisyList<object> Choices
        {
            get
            {
                return choices;
            }
        }

        public bool AllowCustomEdit
        {
            get { return allowCustomEdit; }
            set { allowCustomEdit = value; }
        }

        protected void NotifySelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, System.EventArgs.Empty);
        }
    }
}
