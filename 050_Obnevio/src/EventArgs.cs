using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Project.Design;

namespace Obnevio
{
  /// <summary>
  /// EventArgs with a string
  /// </summary>
  public class StringArgs : EventArgs
  {
    private string m_Data;
    public string StringData
    {
      get { return m_Data; }
      set { m_Data = value; }
    }
    public StringArgs(string data)
    {
      this.StringData = data;
    }
  }
  /// <summary>
  /// EventArgs for errors.
  /// </summary>
  public class ErrorEventArgs : EventArgs
  {
    /// <summary>
    /// Each instance takes the next id from a counter shared by every ErrorEventArgs, so ids stay
    /// unique across threads within one process run.
    /// </summary>
    public ErrorEventArgs()
    {
      // Interlocked keeps two threads from getting the same id; the first error gets 1 because the
      // seed starts at 0.
      ErrorId = System.Threading.Interlocked.Increment(ref errorIdSeed);
    }
    private Exception m_Exception;

    /// <summary>
    /// The setter lets a handler replace the generated id, so uniqueness holds only while nobody
    /// assigns it.
    /// </summary>
    public int ErrorId { get; set; }

    public Exception Exception
    {
      set { m_Exception = value; }
      get { return m_Exception; }
    }

    /// <summary>
    /// Starts false, so a handler that shows the error should set it to keep later handlers from
    /// showing it again.
    /// </summary>
    private bool reportedInUI;

    public bool ReportedInUI
    {
      set { reportedInUI = value; }
      get { return reportedInUI; }
    }

    /// <summary>
    /// Static and never reset, so ids keep rising for the life of the process and would wrap to
    /// negative after int.MaxValue errors.
    /// </summary>
    private static int errorIdSeed = 0;

    private string m_Message;
    /// <summary>
    /// The messages to display to the user
    /// </summary>
    public string Message
    {
      get { return m_Message; }
      set { m_Message = value; }
    }

    private string m_Title;

    /// <summary>
    /// The title of the message box
    /// </summary>
    public string Title
    {
      get { return m_Title; }
      set { m_Title = value; }
    }
  }
  /// <summary>
  /// EventArgs for a key chagned
  /// </summary>
  public class KeyChangedEventArgs : EventArgs
  {
    private Keys m_OldKey;
    /// <summary>
    /// Old keys
    /// </summary>
    public Keys OldKey
    {
      get { return m_OldKey; }
      set { m_OldKey = value; }
    }

    private Keys m_NewKey;
    /// <summary>
    /// new Keys
    /// </summary>
    public Keys NewKey
    {
      get { return m_NewKey; }
      set { m_NewKey = value; }
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="oldkey"></param>
    /// <param name="newKey"></param>
    public KeyChangedEventArgs(Keys oldkey, Keys newKey)
    {
      this.m_OldKey = oldkey;
      this.m_NewKey = newKey;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public KeyChangedEventArgs()
    {
      // Keys.None marks that no key was given, both before and after the change.
      this.m_OldKey = Keys.None;
      this.m_NewKey = Keys.None;
    }
  }
  /// <summary>
  /// EventARgs for a form
  /// </summary>
  public class FormEventArgs : EventArgs
  {
    #region Members
    private Form m_Form;
    private bool m_IsModalDialog;
    #endregion
    #region Properties

    public Form Form
    {
      get { return m_Form; }
      set { m_Form = value; }
    }
    public bool IsModalDialog
    {
      get { return m_IsModalDialog; }
      set { m_IsModalDialog = value; }
    }
    #endregion
    #region Ctors

    /// <summary>
    /// Default constructor
    /// </summary>
    public FormEventArgs()
    {
      // A null form is a valid state here, so handlers must check Form before using it.
      m_Form = null;
      m_IsModalDialog = false;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="form">The Form</param>
    public FormEventArgs(Form form)
    {
      this.m_Form = form;
      this.m_IsModalDialog = false;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="form"></param>
    public FormEventArgs(Form form, bool bIsModalDialog)
    {
      this.m_Form = form;
      this.m_IsModalDialog = bIsModalDialog;
    }
    #endregion
  }
  /// <summary>
  /// FileEventArgs for delegates
  /// </summary>
  public class FileEventArgs : EventArgs
  {
    private string m_filename;

    public string Filename
    {
      get { return m_filename; }
      set { m_filename = value; }
    }

    /// <summary>
    /// Checks the disk on every read rather than caching, so the answer can change between two
    /// reads; a null or empty name gives false.
    /// </summary>
    public bool FileExists
    {
      get { return File.Exists(m_filename); }
    }

    public string Extension
    {
      // Returns the extension with its leading dot, for example ".xml" for "C:\a\b.xml", and an
      // empty string when there is none.
      get { return Path.GetExtension(m_filename); }
    }

    public string Directory
    {
      // For "C:\a\b.xml" this gives "C:\a"; it gives null for a root path or a null name.
      get { return Path.GetDirectoryName(m_filename); }
    }

    public string Name
    {
      get { return Path.GetFileName(m_filename); }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="filename"></param>
    public FileEventArgs(string filename)
    {
      this.Filename = filename;
    }
  }

  /// <summary>
  /// Catch to see if an event is allowed
  /// </summary>
  public class PermissionArgs : EventArgs
  {
    /// <summary>
    /// constructor
    /// </summary>
    public PermissionArgs()
    {
      // Actions are allowed unless a handler says otherwise, so with no subscribers the action
      // goes ahead.
      this.m_Allowed = true;
    }

    private bool m_Allowed;
    /// <summary>
    /// IsAllowed
    /// </summary>
    public bool AllowAction
    {
      get { return this.m_Allowed; }
      set { this.m_Allowed = value; }
    }
  }
  /// <summary>
  /// Catch to see if an event is enabled
  /// </summary>
  public class DefaultArgs : EventArgs
  {
    /// <summary>
    /// constructor
    /// </summary>
    public DefaultArgs()
    {
      // Default behaviour stays on unless a handler clears it.
      this.m_bDefault = true;
    }

    private bool m_bDefault;
    /// <summary>
    /// IsDefault
    /// </summary>
    public bool Default
    {
      get { return this.m_bDefault; }
      set { this.m_bDefault = value; }
    }
  }

  /// <summary>
  /// This is an EventArg for commands
  /// </summary>
  public class CommandArgs : EventArgs
  {
    private Command command;
    private object userData;
    private CommandContext context;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="command">The command associated with this EventArg</param>
    public CommandArgs(Command command)
    {
      this.command = command;
      // The context is left at its default value until a caller sets EventContext.
      this.userData = null;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="command">The command associated with this EventArg</param>
    /// <param name="userData">User supplied data</param>
    public CommandArgs(Command command, object userData)
    {
      this.command = command;
      this.userData = userData;
    }

    /// <summary>
    /// The Command associated with this EventArg
    /// </summary>
    public Command Command
    {
      get { return command; }
      set { command = value; }
    }

    /// <summary>
    /// User supplied data.  Can be set by the user whenever the command is clicked from either the Menu, Toolbar, or Keystroke.
    /// </summary>
    public object UserData
    {
      get { return userData; }
      set { userData = value; }
    }

    /// <summary>
    /// Context for how this command is being called.  E.g. if cilcked in a menu or a toolbar.
    /// </summary>
    public CommandContext EventContext
    {
      get { return context; }
      set { context = value; }
    }

    /// <summary>
    /// The ID of the associated command.
    /// </summary>
    public string ID
    {
      // Reads through the current command, so it throws if Command was set to null.
      get { return command.ID; }
    }

    /// <summary>
    /// ToString
    /// </summary>
    public override string ToString()
    {
      // Throws if Command is null, unlike most ToString overrides.
      return command.DisplayName;
    }
  }

  /// <summary>
  /// EventArgs for when a command needs to be updated.
  /// </summary>
  public class CommandUpdateArgs : CommandArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="command">The command associated with this update</param>
    public CommandUpdateArgs(Command command) :
      base(command)
    {
    }
    public CommandUpdateArgs(Command command, object userData) :
      base(command, userData)
    {
    }

    /// <summary>
    /// Set or Get whether the command is enabled.
    /// </summary>
    public bool Enabled
    {
      // These properties write straight to the shared Command, so a change made in an update
      // handler is seen by every later handler and by the UI.
      get { return Command.Enabled; }
      set { Command.Enabled = value; }
    }

    /// <summary>
    /// Set or Get Whether the command is visible
    /// </summary>
    /// 
    public bool Visible
    {
      get { return Command.Visible; }
      set { Command.Visible = value; }
    }

    /// <summary>
    /// Set or Get Whether the command is checked
    /// </summary>
    /// 
    public bool Checked
    {
      get { return Command.Checked; }
      set { Command.Checked = value; }
    }

  }

  /// <summary>
  /// EventArgs for when a command is clicked.
  /// </summary>
  public class CommandClickedArgs : CommandArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="command">Specifies the command that was clicked</param>
    public CommandClickedArgs(Command command) :
      base(command)
    {
    }

    public CommandClickedArgs(Command command, object userData) :
      base(command, userData)
    {
    }

    /// <summary>
    /// Runs the two-argument constructor first, so the command and user data are set before the
    /// click point.
    /// </summary>
    public CommandClickedArgs(Command command, object userData, Point clickPoint) :
      this(command, userData)
    {
      ClickPoint = clickPoint;
    }

    /// <summary>
    /// The point at which this command was clicked on, if a ToolStripMenuItem. Otherwise it defaults to [0,0].
    /// </summary>
    public Point ClickPoint;
  }

  /// <summary>
  /// EventArgs used for serialization.
  /// </summary>
  public class AppSerializeArgs : EventArgs
  {
    #region Members

    /// <summary>
    /// Typed as object so each handler can cast it to the serializer it expects.
    /// </summary>
    private object m_Serializer;
    private bool m_bLoading;

    #endregion
    #region Properties

    /// <summary>
    /// The serializer use when saving or loading.
    /// </summary>
    public object Serializer
    {
      get { return this.m_Serializer; }
      set { this.m_Serializer = value; }
    }

    /// <summary>
    /// Whether this is a loading or saving operation.
    /// </summary>
    public bool Loading
    {
      get { return this.m_bLoading; }
      set { this.m_bLoading = value; }
    }
    #endregion
    #region Ctors

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="theSerializer">The serializer to use when savin or loading.</param>
    /// <param name="bLoading">Whether this is a loading or saving operation.</param>
    public AppSerializeArgs(object theSerializer, bool bLoading)
    {
      m_Serializer = theSerializer;
      m_bLoading = bLoading;
    }

    #endregion
  }

  /// <summary>
  /// EventArgs used when displaying the about dialog.
  /// </summary>
  public class HelpArgs : DefaultArgs
  {
    #region Ctors
    /// <summary>
    /// Inherits Default = true from DefaultArgs, so the standard help action runs unless a handler
    /// clears it.
    /// </summary>
    public HelpArgs()
    {
    }
    #endregion
  }
}
