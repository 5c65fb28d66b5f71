/*
 * Abstract base for an options page hosted by the batch processor's item designer. Initialize
 * stores the session item and designer and then calls OnInitialized. The explicit IOptionsPage
 * members for apply, cancel, before-show and after-hide each forward to a protected virtual hook
 * that does nothing unless a subclass overrides it. Uninitialize and Dispose likewise only reach
 * empty overridable hooks, and subclasses must supply ShouldAdd, OptionControl and ShowHelp.
 */
using System;
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.UI;
using System.Windows.Forms;

namespace Obnevio.QuickFields.UI;

public abstract class MetadataCustomizationNode : IOptionsPage, IDisposable
{
    private ISessionItem sessionItem;

    private BPItemDesigner designer;

    public ISessionItem ContextItem => sessionItem;

    public abstract bool ShouldAdd { get; }

    public abstract Control OptionControl { get; }

    /// <summary>
    /// Both fields are assigned before OnInitialized runs, so an override can already read
    /// ContextItem.
    /// </summary>
    public void Initialize(ISessionItem context, BPItemDesigner designer)
    {
        sessionItem = context;
        this.designer = designer;
        OnInitialized(context, designer);
    }

    public void Uninitialize()
    {
        OnUninitialized();
    }

    void IOptionsPage.ApplyChanges()
    {
        OnApplyChanges();
    }

    void IOptionsPage.CancelChanges()
    {
        OnCancelChanges();
    }

    void IOptionsPage.BeforeShow()
    {
        OnBeforeShow();
    }

    void IOptionsPage.AfterHide()
    {
        OnAfterHide();
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }

    protected virtual void OnInitialized(ISessionItem context, BPItemDesigner designer)
    {
    }

    protected virtual void OnApplyChanges()
    {
    }

    protected virtual void OnCancelChanges()
    {
    }

    protected virtual void OnBeforeShow()
    {
    }

    protected virtual void OnAfterHide()
    {
    }

    protected virtual void OnUninitialized()
    {
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public abstract void ShowHelp();
}
