/*
 * Exception that carries the two commands claiming one key combination, plus that key. The
 * constructor stores all three values and the read-only properties hand them back unchanged, so a
 * catcher can tell which command already holds the key.
 */
using System;
using System.Windows.Forms;

namespace Obnevio
{
  /// <summary>
  /// Summary description for CommandAlreadyAssignedToKeyException.
  /// </summary>
  [Serializable]
  [Obsolete("Use Invalid Opereation Exception Instead")]
  public class CommandAlreadyAssignedToKeyException : Exception
  {
    #region Properties

    Project.Command m_ExisitingCommand;
    public Project.Command ExisitingCommand
    {
      get { return this.m_ExisitingCommand; }
    }
    Project.Command m_NewCommand;
    public Project.Command NewCommand
    {
      get { return this.m_NewCommand; }
    }
    Keys m_Key;
    public Keys Key
    {
      get { return this.m_Key; }
    }
    #endregion
    #region Constructor

    /// <summary>
    /// Constructor for CommandAlreadyAssignedToKeyException
    /// </summary>
    /// <param name="exisitingCommand"></param>
    /// <param name="newCommand"></param>
    /// <param name="keyCombo"></param>
    public CommandAlreadyAssignedToKeyException(Project.Command exisitingCommand,
      Project.Command newCommand,
      Keys keyCombo)
    {
      // Arguments are stored exactly as passed, with no null checks, so any of the commands may
      // come back null.
      this.m_ExisitingCommand = exisitingCommand;
      this.m_NewCommand = newCommand;
      this.m_Key = keyCombo;
    }
    #endregion
  }
}
