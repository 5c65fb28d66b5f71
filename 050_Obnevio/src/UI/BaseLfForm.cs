/*
 * Wraps an AbstractUIForm as its backend. The constructor registers this wrapper with the
 * project's form manager, sets itself as the form's Backend, and hooks the form's Activated event.
 * On each activation, the wrapped form is reported to the project as the active form, along with
 * its modal state.
 */
using System;
using System.Windows.Forms;
using Obnevio.Collections;

namespace Obnevio.UI
{
    public class BaseLfForm : IBackend
    {
        private AbstractUIForm m_Form;
        private NoisyList<IBackendItem> m_items;

        public BaseLfForm(AbstractUIForm form)
        {
            Obnevio.Project.BaseProject.FormManager.Add(this);
            this.m_Form = form;
            this.m_items = new NoisyList<IBackendItem>();
            this.m_Form.Backend = this;
            // Every activation of the form, not only the first, runs the handler below.
            this.m_Form.Activated += new EventHandler(m_Form_Activated);
        }

        public NoisyList<IBackendItem> Items
        {
            get
            {
                return this.m_items;
            }
        }

        /// <summary>
        /// Lets every item close; subclasses can override this to refuse.
        /// </summary>
        public virtual bool ItemCanClose(IBackendItem item)
        {
            return true;
        }

        public AbstractUIForm Form
        {
            get
            {
                return this.m_Form;
            }
        }

        void m_Form_Activated(object sender, EventArgs e)
        {
            Obnevio.Project.BaseProject.SetActiveForm(this.m_Form, this.m_Form.Modal, true);
        }
    }
}
