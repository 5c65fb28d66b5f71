/*
 * Describes where a command runs from: an optional CommandSource plus flags worked out from the
 * calling thread each time Context is read.
 */
using System.Threading;
using Obnevio.UI;

namespace Obnevio.Project.Design
{
  public class CommandContext
  {
    public CommandContext()
    {
    }
    public CommandContext(CommandSource source)
    {
      this.source = source;
    }
    public CommandSource Source
    {
      get { return this.source; }
    }
    public CommandContextFlags Context
    {
      get
      {
        // A background thread wins, then the UI thread when the active form needs no Invoke, else
        // plain Thread; IdleUpdate is added on the toolbar idle-update thread.
        var context = CommandContextFlags.Thread;
        if (Thread.CurrentThread.IsBackground)
          context = CommandContextFlags.Background;
        else if (BaseProject.ActiveForm != null && BaseProject.ActiveForm.InvokeRequired == false)
          context = CommandContextFlags.UIThread;
        if (Thread.CurrentThread == LfToolbarSystem.IdleUpdateThread)
          context |= CommandContextFlags.IdleUpdate;
        return context;
      }
    }

    /// <summary>
    /// True only if every bit of flag is set; e.g. Background|IdleUpdate passes
    /// HasContext(Background) but fails HasContext(UIThread|IdleUpdate).
    /// </summary>
    public bool HasContext(CommandContextFlags flag)
    {
      return (this.Context & flag) == flag;
    }

    CommandSource source;
  }
}
