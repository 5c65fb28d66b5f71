/*
 * Gives a wizard page a single "Remove Page" verb at design time. Its handler wraps the removal in
 * a designer transaction and raises component-change notifications around it, detaching the page
 * from a Wizard parent and destroying it through the host, or just disposing it when the parent is
 * not a Wizard.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace Obnevio.UI.Wizard
{
    public class WizardPageDesigner : ParentControlDesigner
    {
        public override DesignerVerbCollection Verbs
        {
            get
            {
                // A new verb and collection are built on every read of Verbs.
                DesignerVerb removePage = new DesignerVerb("Remove Page", new EventHandler(handleRemovePage));
                return new DesignerVerbCollection(new DesignerVerb[] { removePage });
            }
        }
        #region verb handlers
        private void handleRemovePage(object sender, EventArgs e)
        {
            WizardPage page = this.Control as WizardPage;
            // IDesignerHost is available to DesignerVerb's only and is unavailable at runtime
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            // Removing our page should allow undo / redo
            // Have the host service create the appropriate transcaction
            IComponentChangeService changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            DesignerTransaction transaction = host.CreateTransaction("Remove Page");
            if (page.Parent is Wizard)
            {
                Wizard target = page.Parent as Wizard;
                changeService.OnComponentChanging(target, null);
                // The page is taken out of both the wizard's Pages list and its Controls, since
                // these are two separate collections.
                target.Pages.Remove(page);
                target.Controls.Remove(page);
                changeService.OnComponentChanged(target, null, null, null);
                host.DestroyComponent(page);
            }
            else
            {
                changeService.OnComponentChanging(page, null);
                page.Dispose();
                changeService.OnComponentChanged(page, null, null, null);
            }
            // Commit the transaction to the host service
            transaction.Commit();
        }
        #endregion
    }
}
