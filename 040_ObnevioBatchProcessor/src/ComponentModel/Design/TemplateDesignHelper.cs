using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.BatchProcessor.Runtime;
using Obnevio.Project;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.BatchProcessor.ComponentModel.Design
{
    /// <summary>
    /// Provides template helper methods for the designer.
    /// </summary>
    public static class TemplateDesignHelper
    {
        /// <summary>
        /// Modifies the full contents of the template based on the template properties passed in.
        /// </summary>
        /// <param name="props">Template properties.</param>
        /// <returns>Modified template properties.</returns>
        /// <summary>
        /// Gets the template with its fields from the repository the item connects to; the template
        /// as given where there is no item or an error occurs (the error is shown).
        /// </summary>
        public static Obnevio.BatchProcessor.ComponentModel.TemplateProperties GetFullTemplate(ISupportConnections connections, Obnevio.BatchProcessor.ComponentModel.TemplateProperties props)
        {
            if (connections == null)
                return props;
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                using (IRepositoryInfoProvider repositoryProvider = connections.ConnectionFactory.CreateRepositoryInformationProvider(connections.ConnectionInfo))
                    return repositoryProvider.RetrieveFullTemplate(props, true, true, null);
            }
            catch (Exception x)
            {
                BaseProject.ShowErrorMessage(x);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            return props;
        }

        public static Obnevio.BatchProcessor.ComponentModel.TemplateProperties GetFullTemplate(Obnevio.BatchProcessor.ComponentModel.TemplateProperties props)
        {
            // The wait cursor is always reset in finally, and errors are shown to the user rather
            // than thrown.
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                IObnevioDocumentClass obnevioDocumentClass = Obnevio.BatchProcessor.BPManager.Instance.FindDocumentClass() as IObnevioDocumentClass;
                if (obnevioDocumentClass != null)
                {
                    using (IRepositoryInfoProvider repositoryProvider = obnevioDocumentClass.ConnectionFactory.CreateRepositoryInformationProvider(obnevioDocumentClass.ConnectionInfo))
                    {
                        // The provider is disposed as soon as the full template has been returned.
                        return repositoryProvider.RetrieveFullTemplate(props, true, true, null);
                    }                    
                }

            }
            catch (Exception x)
            {
                BaseProject.ShowErrorMessage(x);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            // When there is no document class or an error occurs, the properties passed in are
            // returned unchanged.
            return props;
        }

        /// <summary>
        /// Get the list of templates for the document class.
        /// </summary>
        /// <returns>A list of templates.</returns>
        public static IEnumerable<TemplateProperties> GetTemplates()
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                IObnevioDocumentClass obnevioDocumentClass = Obnevio.BatchProcessor.BPManager.Instance.FindDocumentClass() as IObnevioDocumentClass;
                if (obnevioDocumentClass != null)
                {
                    using (IRepositoryInfoProvider repositoryProvider = obnevioDocumentClass.ConnectionFactory.CreateRepositoryInformationProvider(obnevioDocumentClass.ConnectionInfo))
                    {
                        // The Templates sequence is read before the provider is disposed.
                        return repositoryProvider.Templates;
                    }
                }
            }
            catch (Exception x)
            {
                BaseProject.ShowErrorMessage(x);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            // Null, not an empty list, means no document class or a failure.
            return null;
        }
    }

}
