/*
 * Records the user's opt-in choice as a DWORD "Enabled" value under the current user's hive and
 * reads it back, preferring the current user over the local machine. FeedbackThread runs a
 * foreground submitter loop that drains the current CommandTracker in batches and hands them to a
 * subclass's OnSubmit. A subclass instance needs Start once, then Stop before exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using Obnevio.UI;
using System.Diagnostics;
using System.Threading;
using System.Globalization;

namespace Obnevio.Project.Feedback
{
  /// <summary>
  /// Manages customer feedback. This includes prompting the user to opt-in
  /// to customer feedback, setting Windows registry keys, etc.
  /// </summary>
  public class CustomerFeedbackManager
  {
    /// <summary>
    /// Relative path opened under both CurrentUser and LocalMachine.
    /// </summary>
    const string RegistryPathFor90StyleFeedback = "Software\\Obnevio\\Pudge";

    /// <summary>
    /// Null until set or until the dialog has been shown once; a value here pre-selects the
    /// dialog's buttons.
    /// </summary>
    public bool? Participating { get; set; }

    /// <summary>
    /// One static flag behind both UsingPudge and Using90StyleFeedback, so setting either changes
    /// both; it starts true.
    /// </summary>
    static bool using90Mechanism = true;
    public static bool UsingPudge
    {
      get { return using90Mechanism; }
      set { using90Mechanism = value; }
    }
    
    public static bool Using90StyleFeedback
    {
      get { return using90Mechanism; }
      set { using90Mechanism = value; }
    }

    /// <summary>
    /// Re-reads the registry on every access; nothing is cached.
    /// </summary>
    public bool FeedbackEnabled { get { return IsFeedbackEnabled(); } }

    /// <summary>
    /// The choice is copied back into Participating even when the dialog is cancelled, but the
    /// registry is written only on OK.
    /// </summary>
    public DialogResult ShowCustomerFeedbackForm(Control source)
    {
      using (var form = new CustomerExperienceForm())
      {
        if (Participating.HasValue) form.Participating = Participating.Value;

        form.ShowDialogRtl(source);
        Participating = form.Participating;
        if (form.DialogResult == DialogResult.OK)
        {
          Set90StyleRegistryKey(form.Participating);
        }
        return form.DialogResult;
      }
    }

    /// <summary>
    /// Does nothing when the shared flag is off; CreateSubKey opens the key or creates it, and 1 or
    /// 0 is stored for true or false.
    /// </summary>
    private void Set90StyleRegistryKey(bool enabled)
    {
      if (!Using90StyleFeedback) return;

      try
      {
        var theKey = Registry.CurrentUser.CreateSubKey(RegistryPathFor90StyleFeedback, RegistryKeyPermissionCheck.ReadWriteSubTree);
        if (null != theKey)
        {
          theKey.SetValue("Enabled", enabled ? 1 : 0, RegistryValueKind.DWord);
          theKey.Close();
        }
      }
      catch
      {
        // Unit tests get rights issues, ignore them. Ideal thing would be to run as this user
        // instead.
      }
    }

    /// <summary>
    /// Checks whether the feedback registry keys exists or not.
    /// </summary>
    /// <returns></returns>
    public static bool RegistryKeysExist()
    {
      // True when "Enabled" is present in either hive, whatever its value, so a stored 0 still
      // counts; read errors are treated as absent.
      object currentUserValue = null;
      try
      {
        //Read value from current user registry
        RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(RegistryPathFor90StyleFeedback);
        if (currentUserKey != null)
        {
          currentUserValue = currentUserKey.GetValue("Enabled");
          currentUserKey.Close();
        }
      }
      catch
      {
      }

      // The local-machine value is consulted only when the current user has none, so a user
      // setting always overrides it.
      if (currentUserValue == null)
      {
        try
        {
          //Read value from local machine
          RegistryKey localMachineKey = Registry.LocalMachine.OpenSubKey(RegistryPathFor90StyleFeedback);
          if (localMachineKey != null)
          {
            currentUserValue = localMachineKey.GetValue("Enabled");
            localMachineKey.Close();
          }
        }
        catch
        {
        }
      }

      return currentUserValue != null;
    }

    /// <summary>
    /// Needs a current CommandTracker in the Is90Style mode before looking at the registry.
    /// </summary>
    public static bool IsFeedbackEnabled()
    {

      if (CommandTracker.CurrentTracker == null) return false;
      if (!CommandTracker.CurrentTracker.Is90Style) return false;
      
      object currentUserValue = null;
      try
      {
        //Read value from current user registry
        RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(RegistryPathFor90StyleFeedback);
        if (currentUserKey != null)
        {
          currentUserValue = currentUserKey.GetValue("Enabled");
          currentUserKey.Close();
        }
      }
      catch
      {
      }

      if (currentUserValue == null)
      {
        try
        {
          //Read value from local machine
          RegistryKey localMachineKey = Registry.LocalMachine.OpenSubKey(RegistryPathFor90StyleFeedback);
          if (localMachineKey != null)
          {
            currentUserValue = localMachineKey.GetValue("Enabled");
            localMachineKey.Close();
          }
        }
        catch
        {
        }
      }

      // Convert.ToBoolean maps a DWORD 0 to false and any nonzero value to true; a missing value
      // in both hives means disabled.
      return currentUserValue != null && Convert.ToBoolean(currentUserValue);
    }
  }

  /// <summary>
  /// Each instance gets its own session id and start time. Its thread is a foreground thread, so
  /// the process does not end until DoWork returns; Stop signals that.
  /// </summary>
  public abstract class FeedbackThread
  {
    Guid sessionId = Guid.NewGuid();
    DateTime startTime = DateTime.UtcNow;
    ManualResetEventSlim shutdownEvent = new ManualResetEventSlim();
    ManualResetEventSlim finishedEvent = new ManualResetEventSlim();
    DateTime lastSend = DateTime.UtcNow;
    bool suspended;
    string programName;
    DateTime? endTime;
    int submitNumber;
    TimeSpan pollTime;

    Thread thread;
    public FeedbackThread(string programName, TimeSpan pollTime)
    {
      this.programName = programName;
      // The thread is created here but runs only after Start, which may be called once.
      this.thread = new Thread(this.DoWork);
      this.thread.Name = "Experience Feedback Submitter";
      this.thread.IsBackground = false;

      this.pollTime = pollTime;
    }
    public bool IsSuspended
    {
      get { return this.suspended; }
      set { this.suspended = value; }
    }
    protected int SubmitNumber { get { return this.submitNumber; } }
    protected DateTime StartTime { get { return this.startTime; } }
    /// <summary>
    /// The current UTC time on each read, not a stored value.
    /// </summary>
    protected DateTime SubmitTime { get { return DateTime.UtcNow; } }
    protected DateTime? EndTime { get { return this.endTime; } }
    protected string ProgramName { get { return this.programName; } }
    protected Guid SessionId { get { return this.sessionId; } }

    public void Start()
    {
      thread.Start();
    }
    /// <summary>
    /// Signals shutdown; with wait true it blocks at most 10 seconds for DoWork to finish, and then
    /// returns either way.
    /// </summary>
    public void Stop(bool wait)
    {
      this.shutdownEvent.Set();
      if (wait)
      {
        if (this.thread.IsAlive)
          this.finishedEvent.Wait((int)TimeSpan.FromSeconds(10).TotalMilliseconds);
      }
    }
    /// <summary>
    /// Runs only if InitializeSubmitThread agrees. It wakes every 5 minutes or on shutdown and
    /// submits when pollTime has passed since the last send or the tracker reports ready; with
    /// pollTime 30 minutes, a batch goes out on the first wake after 30 minutes. On shutdown it
    /// stamps EndTime and sends a final batch.
    /// </summary>
    void DoWork()
    {
      try
      {
        if (this.InitializeSubmitThread())
        {
          while (!this.shutdownEvent.Wait((int)TimeSpan.FromMinutes(5).TotalMilliseconds))
          {
            if (DateTime.UtcNow - this.lastSend > this.pollTime || CommandTracker.IsReadyForSubmit())
            {
              this.Submit();
            }
          }
          this.endTime = DateTime.UtcNow;
          this.Submit();
        }
      }
      catch (Exception x)
      {
        Trace.TraceWarning("FeedbackThread.DoWork exception: " + x.Message);
      }
      // Set after the loop or after a caught exception, so Stop(true) can return early.
      this.finishedEvent.Set();
    }
    /// <summary>
    /// 0 when idle, 1 while Submit runs; CompareExchange lets one caller in, and an overlapping
    /// call from another thread returns without sending.
    /// </summary>
    int submitInProgress;
    public void Submit()
    {
      if (Interlocked.CompareExchange(ref submitInProgress, 1, 0) == 0)
      {
        try
        {
          // Counts every attempt, including ones with nothing to send; only attempt 1 carries the
          // OS, processor and program details.
          this.submitNumber++;
          var properties = new Dictionary<string, string>();
          if (this.submitNumber == 1)
          {
            properties["OS"] = Environment.OSVersion.ToString();
            properties["OSx64"] = Environment.Is64BitOperatingSystem.ToString().ToLowerInvariant();
            properties["WFx64"] = Environment.Is64BitProcess.ToString().ToLowerInvariant();
            properties["ProcessorCount"] = Environment.ProcessorCount.ToString(CultureInfo.InvariantCulture);
            // Invariant culture keeps dates and numbers in the same format on every machine.
            properties["StartDate"] = this.StartTime.ToString(CultureInfo.InvariantCulture);
            properties["ProgramName"] = ProgramName;
          }
          properties["SessionId"] = this.SessionId.ToString();
          properties["SubmitNumber"] = this.SubmitNumber.ToString(CultureInfo.InvariantCulture);
          if (this.endTime != null)
            properties["EndTime"] = this.EndTime.Value.ToString(CultureInfo.InvariantCulture);

          List<CommandTrackerItem> trackedItems = null;
          if (CommandTracker.CurrentTracker != null && CommandTracker.CurrentTracker.Enabled)
          {
            // ClearTracker drains the tracker, and OnSubmit is called only when the tracker is
            // enabled and the batch is non-empty.
            trackedItems = CommandTracker.CurrentTracker.ClearTracker();
            if (trackedItems.Count > 0)
              this.OnSubmit(trackedItems, properties);
          }
        }
        catch (Exception x)
        {
          Trace.TraceWarning("FeedbackThread.Submit exception: " + x.Message);
        }
        finally
        {
          // Reset even after an empty or failed attempt, which restarts the pollTime interval.
          this.lastSend = DateTime.UtcNow;
          Interlocked.Decrement(ref submitInProgress);
        }
      }
    }
    /// <summary>
    /// Return false to skip the loop entirely; DoWork then ends without a final submit and signals
    /// finished at once.
    /// </summary>
    protected virtual bool InitializeSubmitThread()
    {
      return true;
    }
    /// <summary>
    /// Called on whichever thread ran Submit, usually the submitter thread, with the drained items
    /// and the properties for this attempt.
    /// </summary>
    protected abstract void OnSubmit(List<CommandTrackerItem> trackedItems, Dictionary<string, string> properties);
  }
}
