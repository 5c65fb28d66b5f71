using System;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// A session item (a form process) that holds master forms.
    /// </summary>
    public interface IMasterFormContainer
    {
        MasterFormContainer MasterForms { get; }
    }

    /// <summary>
    /// Makes the master forms of a session: the default one and one of a given type.
    /// </summary>
    public interface IMasterFormFactory
    {
        MasterForm CreateDefaultMasterForm(IServiceProvider provider);

        MasterForm CreateMasterForm(Type masterFormType, IServiceProvider provider);

        Type[] MasterFormTypes { get; }
    }

    /// <summary>
    /// An item with revision processes: the processes that run on its fields in revision mode.
    /// </summary>
    public interface ISupportRevisionProcessing
    {
        RevisionProcessCollection RevisionProcesses { get; }
    }
}
