/*
 * Discovers add-ins in a pipeline directory for each registered contract type and returns
 * AddInInformation records. Each AddInToken is kept under a fresh Guid so callers can refer to it
 * later by Id. Callers fill SupportedAddIns before calling GetAvailableAddIns.
 */
using System;
using System.AddIn;
using System.AddIn.Hosting;
using System.Collections.Generic;
using Obnevio.ComponentModel;

namespace Obnevio.Project.AddIn
{
  public sealed class AddInManager
  {
    List<Type> supportedAddIns = new List<Type>();
    Dictionary<Guid, AddInToken> addIns = new Dictionary<Guid, AddInToken>();
    string addInDirectory;
    public IList<Type> SupportedAddIns
    {
      get
      {
        return supportedAddIns;
      }
    }
    /// <summary>
    /// When no directory is set, the process's current directory at the first read is used and
    /// kept.
    /// </summary>
    public string AddInDirectory
    {
      get
      {
        if (string.IsNullOrEmpty(addInDirectory))
          addInDirectory = Environment.CurrentDirectory;

        return addInDirectory;
      }
      set { addInDirectory = value; }
    }

    public IList<AddInInformation> GetAvailableAddIns()
    {
      // Returns null, not an empty list, when no contract types are registered.
      if (supportedAddIns.Count == 0)
        return null;

      List<AddInInformation> list = new List<AddInInformation>();
      foreach (Type addInType in supportedAddIns)
      {
        AddInStore.Rebuild(this.AddInDirectory);
        var addInTokens = AddInStore.FindAddIns(addInType, this.AddInDirectory);
        foreach (AddInToken token in addInTokens)
        {
          // Every call issues new Guids, so repeated calls add more entries for the same tokens
          // instead of replacing them.
          Guid addInId = Guid.NewGuid();
          addIns.Add(addInId, token);
          list.Add(new AddInInformation(token, addInType, addInId));
        }
      }
      return list;
    }
  }
}
