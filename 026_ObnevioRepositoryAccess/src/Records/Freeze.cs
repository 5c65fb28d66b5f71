using System;
using System.Collections.Generic;

using MileVia.Security.Principal;


using RA = Obnevio.RepositoryAccess;
using RAC_NonShared = Obnevio.RepositoryAccess;

namespace Obnevio.RepositoryAccess.Records
{
  public static partial class Freeze
  {
    /// <summary>
    /// Freeze the entry with the associated reason to be created later and return the generated FreezeInfo.
    /// To create freeze with id, create a FreezeInfo with id and then call Save.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry. 
    /// </summary>
    /// <param name="entryId">Id of the entry to be frozen</param>
    /// <param name="reason">The reason of creating the freeze</param>
    /// <param name="session">The Repository Access session</param>
    /// <returns>The generated FreezeInfo</returns>
    public static FreezeInfo Create(Int32 entryId, String reason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");
      if (reason == null)
        throw new ArgumentNullException("reason");
      if (session == null)
        throw new ArgumentNullException("session");

      // send create freeze request
      RAC_NonShared.Records.Freeze.SendFreezeRequest(Entry.GetUri(entryId), reason, session);
      // The freeze request returns no body, so the generated FreezeInfo is fetched back by the
      // reason it was created with; a second freeze sharing that reason would make the lookup
      // ambiguous.
      return Freeze.GetInfo(reason, session);
    }

    /// <summary>
    /// Freeze the entry with the associated freeze id.
    /// If the freeze id is associated with a freeze with a reason, 
    /// the frozen entry can only be unfrozen using the same freeze id.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryId">Id of the entry to be frozen</param>
    /// <param name="freezeid">Id of the freeze used to freeze the entry</param>
    /// <param name="session">The Repository Access session</param>
    public static void FreezeEntry(Int32 entryId, Int32 freezeid, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");
      if (freezeid < 1)
        throw new ArgumentOutOfRangeException("freezeid");
      if (session == null)
        throw new ArgumentNullException("session");

      // send freeze request
      RAC_NonShared.Records.FreezeInfo info = new RAC_NonShared.Records.FreezeInfo(new int[]{entryId}, session);
      // An empty reason together with a positive id makes the server match the freeze by id; the
      // request is addressed by id as well.
      info.Reason = String.Empty;
      info.FreezeId = freezeid;
      Freeze.SendMultiFreezeRequest(Freeze.GetUri(freezeid), info, false, session);
    }

    /// <summary>
    /// Freeze the entry with the associated freeze reason.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryId">Id of the entry to be frozen</param>
    /// <param name="reason">Reason to freeze the entry with</param>
    /// <param name="session">The Repository Access session</param>
    public static void FreezeEntry(Int32 entryId, String reason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");
      if (String.IsNullOrEmpty(reason))
        throw new ArgumentNullException("reason");
      if (session == null)
        throw new ArgumentNullException("session");

      // call create freeze
      RAC_NonShared.Records.FreezeInfo info = new RAC_NonShared.Records.FreezeInfo(new int[] { entryId }, session);
      info.Reason = reason;
      // Id 0 marks the freeze as identified by reason only; GetUri(Int32) would map 0 to
      // "default", so the reason-based URI is used here instead.
      info.FreezeId = 0;
      // The final false selects MULTIFREEZE; passing true would lift the hold instead of placing
      // it.
      Freeze.SendMultiFreezeRequest(Freeze.GetUri(reason), info, false, session);
    }

    /// <summary>
    /// Freeze the multiple entries with the associated freeze reason.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryIds">Ids of the entry to be frozen</param>
    /// <param name="reason">Reason to freeze the entry with</param>
    /// <param name="session">The Repository Access session</param>
    public static void FreezeMultiEntries(Int32[] entryIds, String reason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryIds == null || entryIds.Length < 1)
        throw new ArgumentNullException("entryIds");
      if (String.IsNullOrEmpty(reason))
        throw new ArgumentNullException("reason");
      if (session == null)
        throw new ArgumentNullException("session");

      // call create freeze
      RAC_NonShared.Records.FreezeInfo info = new RAC_NonShared.Records.FreezeInfo(entryIds, session);
      info.Reason = reason;
      info.FreezeId = 0;
      Freeze.SendMultiFreezeRequest(Freeze.GetUri(reason), info, false, session);
    }

    /// <summary>
    /// Freeze the multiple entries with the associated freeze reason.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryInfos">The entry infos of the entries to be frozen</param>
    /// <param name="reason">Reason to freeze the entry with</param>
    /// <param name="session">The Repository Access session</param>
    public static void FreezeMultiEntries(IEntryInfo[] entryInfos, String reason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryInfos == null || entryInfos.Length < 1)
        throw new ArgumentNullException("entryInfos");
      if (String.IsNullOrEmpty(reason))
        throw new ArgumentNullException("reason");
      if (session == null)
        throw new ArgumentNullException("session");

      // Only the ids are forwarded; any other state held by the IEntryInfo objects is ignored, and
      // a null element throws a NullReferenceException here.
      Int32[] entryIds = new Int32[entryInfos.Length];
      for (Int32 i = 0; i < entryInfos.Length; i++)
        entryIds[i] = entryInfos[i].Id;

      // Validation is repeated by the overload, so ids below 1 inside the array are not checked by
      // either method and reach the server as given.
      FreezeMultiEntries(entryIds, reason, session);
    }

    /// <summary>
    /// Freeze the multiple entries with the associated freeze id.
    /// If the freeze id is associated with a freeze with a reason, 
    /// the frozen entries can only be unfrozen using the same freeze id.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryIds">Ids of the entry to be frozen</param>
    /// <param name="freezeId">Id of the freeze to freeze the entry with</param>
    /// <param name="session">The Repository Access session</param>
    public static void FreezeMultiEntries(Int32[] entryIds, Int32 freezeId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryIds == null || entryIds.Length < 1)
        throw new ArgumentNullException("entryIds");
      // A non-positive id raises ArgumentNullException rather than ArgumentOutOfRangeException,
      // unlike the single-entry overloads.
      if (freezeId < 1)
        throw new ArgumentNullException("freezeId");
      if (session == null)
        throw new ArgumentNullException("session");

      // call create freeze
      RAC_NonShared.Records.FreezeInfo info = new RAC_NonShared.Records.FreezeInfo(freezeId, session);
      info.AddEntries(entryIds);
      info.Reason = String.Empty;
      Freeze.SendMultiFreezeRequest(Freeze.GetUri(freezeId), info, false, session);
    }

    /// <summary>
    /// Freeze the multiple entries with the associated freeze id.
    /// If the freeze id is associated with a freeze with a reason, 
    /// the frozen entries can only be unfrozen using the same freeze id.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryInfos">The entry infos of the entries to be frozen</param>
    /// <param name="freezeId">Id of the freeze to freeze the entry with</param>
    /// <param name="session">The Repository Access session</param>
    public static void FreezeMultiEntries(IEntryInfo[] entryInfos, Int32 freezeId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryInfos == null || entryInfos.Length < 1)
        throw new ArgumentNullException("entryInfos");
      if (freezeId < 1)
        throw new ArgumentNullException("freezeId");
      if (session == null)
        throw new ArgumentNullException("session");

      Int32[] entryIds = new Int32[entryInfos.Length];
      for (Int32 i = 0; i < entryInfos.Length; i++)
        entryIds[i] = entryInfos[i].Id;

      FreezeMultiEntries(entryIds, freezeId, session);
    }

    /// <summary>
    /// Unfreeze the entry with the freeze id.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryId">Id of the entry to be frozen</param>
    /// <param name="freezeId">Id of the freeze used to freeze the entry</param>
    /// <param name="session">The Repository Access session</param>
    public static void Unfreeze(Int32 entryId, Int32 freezeId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");
      if (freezeId < 1)
        throw new ArgumentOutOfRangeException("freezeid");
      if (session == null)
        throw new ArgumentNullException("session");
      // call unfreeze
      RAC_NonShared.Records.FreezeInfo info = new RAC_NonShared.Records.FreezeInfo(new int[] {entryId}, session);
      info.Reason = String.Empty;
      info.FreezeId = freezeId;
      // The true flag selects MULTIUNFREEZE on the same URI form used to freeze by id.
      Freeze.SendMultiFreezeRequest(Freeze.GetUri(freezeId), info, true, session);
    }

    /// <summary>
    /// Unfreeze the entry with the associated freeze reason.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryId">Id of the entry to be frozen</param>
    /// <param name="reason">Reason to freeze the entry with</param>
    /// <param name="session">The Repository Access session</param>
    public static void Unfreeze(Int32 entryId, String reason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");
      if (String.IsNullOrEmpty(reason))
        throw new ArgumentNullException("reason");
      if (session == null)
        throw new ArgumentNullException("session");
      RAC_NonShared.Records.FreezeInfo info = new RAC_NonShared.Records.FreezeInfo(new int[] { entryId }, session);
      info.Reason = reason;
      info.FreezeId = 0;
      // Unfreezing by reason must use the exact reason string used when freezing, since it forms a
      // path component of the request URI.
      Freeze.SendMultiFreezeRequest(Freeze.GetUri(reason), info, true, session);
    }

    /// <summary>
    /// Unfreeze the entry with the current user.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryId">Id of the entry to be unfrozen</param>
    /// <param name="session">The Repository Access session</param>
    public static void Unfreeze(Int32 entryId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");
      if (session == null)
        throw new ArgumentNullException("session");

      // Unlike the other Unfreeze overloads, this sends XLFUNFREEZE to the entry URI with no
      // freeze named, so the server decides which holds of the current user are lifted.
      RAC_NonShared.Records.Freeze.SendUnfreezeRequest(Entry.GetUri(entryId), session);
    }

    /// <summary>
    /// Unfreeze the entry with the current user.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryPath">Path of the entry to be unfrozen</param>
    /// <param name="session">The Repository Access session</param>
    public static void Unfreeze(String entryPath, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal))
        throw new ArgumentException("Entry path is invalid.", "entryPath");
      if (session == null)
        throw new ArgumentNullException("session");

      RAC_NonShared.Records.Freeze.SendUnfreezeRequest(Entry.GetUri(entryPath), session);
    }

    /// <summary>
    /// Unfreeze the multiple entries with the associated freeze reason.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryIds">Ids of the entry to be frozen</param>
    /// <param name="reason">Reason to freeze the entry with</param>
    /// <param name="session">The Repository Access session</param>
    public static void UnfreezeMultiEntries(Int32[] entryIds, String reason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryIds == null || entryIds.Length < 1)
        throw new ArgumentNullException("entryIds");
      if (String.IsNullOrEmpty(reason))
        throw new ArgumentNullException("reason");
      if (session == null)
        throw new ArgumentNullException("session");

      RAC_NonShared.Records.FreezeInfo info = new RAC_NonShared.Records.FreezeInfo(entryIds, session);
      info.Reason = reason;
      info.FreezeId = 0;
      Freeze.SendMultiFreezeRequest(Freeze.GetUri(reason), info, true, session);
    }

    /// <summary>
    /// Unfreeze the multiple entries with the associated freeze reason.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryInfos">The entry infos of the entries to be unfrozen</param>
    /// <param name="reason">Reason to freeze the entry with</param>
    /// <param name="session">The Repository Access session</param>
    public static void UnfreezeMultiEntries(IEntryInfo[] entryInfos, String reason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryInfos == null || entryInfos.Length < 1)
        throw new ArgumentNullException("entryInfos");
      if (String.IsNullOrEmpty(reason))
        throw new ArgumentNullException("reason");
      if (session == null)
        throw new ArgumentNullException("session");

      Int32[] entryIds = new Int32[entryInfos.Length];
      for (Int32 i = 0; i < entryInfos.Length; i++)
        entryIds[i] = entryInfos[i].Id;

      UnfreezeMultiEntries(entryIds, reason, session);
    }

    /// <summary>
    /// Unfreeze the multiple entries with the associated freeze id.
    /// If the freeze id is associated with a freeze with a reason, 
    /// the frozen entries can only be unfrozen using the same freeze id.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryIds">Ids of the entry to be frozen</param>
    /// <param name="freezeId">Id of the freeze used to freeze the entry</param>
    /// <param name="session">The Repository Access session</param>
    public static void UnfreezeMultiEntries(Int32[] entryIds, Int32 freezeId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryIds == null || entryIds.Length < 1)
        throw new ArgumentNullException("entryIds");
      if (freezeId < 1)
        throw new ArgumentNullException("freezeId");
      if (session == null)
        throw new ArgumentNullException("session");

      RAC_NonShared.Records.FreezeInfo info = new RAC_NonShared.Records.FreezeInfo(freezeId, session);
      info.AddEntries(entryIds);
      info.Reason = String.Empty;
      Freeze.SendMultiFreezeRequest(Freeze.GetUri(freezeId), info, true, session);
    }

    /// <summary>
    /// Unfreeze the multiple entries with the associated freeze id.
    /// If the freeze id is associated with a freeze with a reason, 
    /// the frozen entries can only be unfrozen using the same freeze id.
    /// The user needs to have ApplyFreeze and ViewFreeze permission to freeze the entry.
    /// </summary>
    /// <param name="entryInfos">The entry infos of the entries to be frozen</param>
    /// <param name="freezeId">Id of the freeze used to freeze the entry</param>
    /// <param name="session">The Repository Access session</param>
    public static void UnfreezeMultiEntries(IEntryInfo[] entryInfos, Int32 freezeId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryInfos == null || entryInfos.Length < 1)
        throw new ArgumentNullException("entryInfos");
      if (freezeId < 1)
        throw new ArgumentNullException("freezeId");
      if (session == null)
        throw new ArgumentNullException("session");

      Int32[] entryIds = new Int32[entryInfos.Length];
      for (Int32 i = 0; i < entryInfos.Length; i++)
        entryIds[i] = entryInfos[i].Id;

      UnfreezeMultiEntries(entryIds, freezeId, session);
    }

    /// <summary>
    /// Get all the freezes that are associated with the entry, either directly or indirectly.
    /// </summary>
    /// <param name="entryId">Id of the entry to look up</param>
    /// <param name="session">The Repository Access session</param>
    /// <returns>A read-only list of freezes</returns>
    public static FreezeCollection GetFreezes(Int32 entryId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");
      if (session == null)
        throw new ArgumentNullException("session");

      // The covered-entry map is built anyway by the request helper and simply discarded here.
      Dictionary<int, List<FrozenEntry>> coverFreezes;
      return GetFreezesRequest(Entry.GetUri(entryId), session, out coverFreezes);
    }

    /// <summary>
    /// Get all the direct freezes that are associated with the entry.
    /// </summary>
    /// <param name="entryId">Id of the entry to look up</param>
    /// <param name="session">The Repository Access session</param>
    /// <returns>A read-only list of freezes</returns>
    public static FreezeCollection GetDirectFreezes(Int32 entryId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");
      if (session == null)
        throw new ArgumentNullException("session");

      // Reads the directfreezes property only, so holds inherited from a parent entry are not
      // listed.
      return GetDirectFreezesRequest(Entry.GetUri(entryId), session);
    }

    /// <summary>
    /// Get all the freezes that are associated with the entry, either directly or indirectly.
    /// </summary>
    /// <param name="entryId">Id of the entry to look up</param>
    /// <param name="session">The Repository Access session</param>
    /// <param name="coveredEntries">Dictionary of frozen sub entries. The freeze id is the key to this dictionary</param>
    /// <returns>A read-only list of freezes</returns>
    public static FreezeCollection GetFreezes(Int32 entryId, ISession session, out Dictionary<int, List<FrozenEntry>> coveredEntries)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryId < 1)
        throw new ArgumentOutOfRangeException("entryId");
      if (session == null)
        throw new ArgumentNullException("session");

      return GetFreezesRequest(Entry.GetUri(entryId), session, out coveredEntries);
    }

    /// <summary>
    /// Get all the freezes that are associated with the entry, either directly or indirectly.
    /// </summary>
    /// <param name="entryPath">Path of the entry</param>
    /// <param name="session">The Repository Access session</param>
    /// <returns>A read-only list of freezes</returns>
    public static FreezeCollection GetFreezes(String entryPath, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal))
        throw new ArgumentException("Entry path is invalid.", "entryPath");
      if (session == null)
        throw new ArgumentNullException("session");
      Dictionary<int, List<FrozenEntry>> coveredEntries;
      return GetFreezesRequest(Entry.GetUri(entryPath), session, out coveredEntries);
    }

    /// <summary>
    /// Get all the freezes that are associated with the entry, either directly or indirectly.
    /// </summary>
    /// <param name="entryPath">Path of the entry</param>
    /// <param name="session">The Repository Access session</param>
    /// <param name="coveredEntries">Dictionary of frozen sub entries. The freeze id is the key to this dictionary</param>
    /// <returns>A read-only list of freezes</returns>
    public static FreezeCollection GetFreezes(String entryPath, ISession session, out Dictionary<int, List<FrozenEntry>> coveredEntries)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (entryPath == null || !entryPath.StartsWith("\\", StringComparison.Ordinal))
        throw new ArgumentException("Entry path is invalid.", "entryPath");
      if (session == null)
        throw new ArgumentNullException("session");

      return GetFreezesRequest(Entry.GetUri(entryPath), session, out coveredEntries);
    }

    /// <summary>
    /// Gets a read-only copy of FreezeInfo with the specified freezeId.
    /// </summary>
    /// <param name="freezeId">Id of the freeze</param>
    /// <param name="session">The Repository Access session</param>
    /// <returns>A read-only copy of FreezeInfo</returns>
    public static FreezeInfo GetInfo(Int32 freezeId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (freezeId < 1)
        throw new ArgumentOutOfRangeException("freezeId");
      if (session == null)
        throw new ArgumentNullException("session");

      // get the info
      FreezeInfo info = new FreezeInfo(freezeId, session);
      // Refresh loads the definition from the server, so an unknown id fails here rather than on
      // first property access.
      info.Refresh(false);
      return info;
    }

    /// <summary>
    /// Gets a read-only copy of FreezeInfo with the specified freeze reason.
    /// </summary>
    /// <param name="freezeReason">Reason of the freeze</param>
    /// <param name="session">The Repository Access session</param>
    /// <returns>A read-only copy of FreezeInfo</returns>
    public static FreezeInfo GetInfo(String freezeReason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (String.IsNullOrEmpty(freezeReason))
        throw new ArgumentException(RA.Properties.Resources.EIC_INVALID_NAME, "freezeReason");
      if (session == null)
        throw new ArgumentNullException("session");

      // get the info
      FreezeInfo info = new FreezeInfo(freezeReason, session);
      info.Refresh(false);
      return info;
    }

    /// <summary>
    /// Saves a new freeze with the supplied name and stored strongly-typed fields.
    /// </summary>
    /// <param name="info">The freeze properties</param>
    /// <param name="session">The Repository Access session</param>
    /// <returns>The newly saved freeze object.</returns>
    public static FreezeInfo Create(FreezeInfo info, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (info == null)
        throw new ArgumentNullException("info");
      if (session == null)
        throw new ArgumentNullException("session");

      // create new object
      FreezeInfo ret = new FreezeInfo(info);
      // Session is set after copying because the copy constructor is given no session.
      ret.mySession = session;
      ret.Save();

      return ret;
    }

    /// <summary>
    /// Save the changes made to the freeze to the server.
    /// </summary>
    /// <param name="freezeId">Id of the freeze</param>
    /// <param name="info">The freeze properties</param>
    /// <param name="session">The Repository Access session</param>
    public static void Update(Int32 freezeId, FreezeInfo info, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (freezeId < 1)
        throw new ArgumentOutOfRangeException("freezeId");
      if (info == null)
        throw new ArgumentNullException("info");
      if (session == null)
        throw new ArgumentNullException("session");

      // update info
      Freeze.SaveToServer(info, Freeze.GetUri(freezeId), false, session);
    }

    /// <summary>
    /// Save the changes made to the freeze to the server.
    /// </summary>
    /// <param name="reason">Reason of the freeze</param>
    /// <param name="info">The freeze properties</param>
    /// <param name="session">The Repository Access session</param>
    public static void Update(String reason, FreezeInfo info, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (String.IsNullOrEmpty(reason))
        throw new ArgumentNullException("reason");
      if (info == null)
        throw new ArgumentNullException("info");
      if (session == null)
        throw new ArgumentNullException("session");

      // update info
      Freeze.SaveToServer(info, Freeze.GetUri(reason), false, session);
    }

    /// <summary>
    /// Delete a freeze with the given id from the repository
    /// </summary>
    /// <param name="freezeId">Id of the freeze</param>
    /// <param name="session">The Repository Access session</param>
    public static void Delete(Int32 freezeId, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (freezeId < 1)
        throw new ArgumentOutOfRangeException("freezeId");
      if (session == null)
        throw new ArgumentNullException("session");

      // Delete the freeze from the server
      Freeze.DeleteFromServer(Freeze.GetUri(freezeId), session);
    }

    /// <summary>
    /// Delete a freeze with the given reason from the repository
    /// </summary>
    /// <param name="reason">Reason of the freeze</param>
    /// <param name="session">The Repository Access session</param>
    public static void Delete(String reason, ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (String.IsNullOrEmpty(reason))
        throw new ArgumentNullException("reason");
      if (session == null)
        throw new ArgumentNullException("session");

      // Delete the freeze from the server
      Freeze.DeleteFromServer(Freeze.GetUri(reason), session);
    }

    /// <summary>
    /// Enumerates all freeze infos.
    /// </summary>
    /// <param name="session">The Repository Access session</param>
    /// <returns>A reader for the freeze infos</returns>
    public static FreezeInfoReader EnumAll(ISession session)
    {
      MethodTracer.GetMethodTracer().TraceMethod();
      // Validate parameters
      if (session == null)
        throw new ArgumentNullException("session");

      // create the reader
      return new FreezeInfoReader(Freeze.GetUri(), session);
    }
  }; /* class Freeze */

  /// <summary>
  /// Represents the collection of FreezeInfos
  /// </summary>
  [Serializable]
  public sealed class FreezeCollection : System.Collections.ObjectModel.ReadOnlyCollection<IFreezeInfo>,
    IFreezeCollection
  {
    /// <summary>
    /// Constructs a new FreezeCollection.
    /// </summary>
    /// <param name="freezes">the freezeInfo collection to wrap in the new object</param>
    internal FreezeCollection(IList<IFreezeInfo> freezes)
      : base(freezes)
    { }

    #region IFreezeCollection Members

    /// <summary>
    /// Copies the entire collection (from index 0) to a compatible one-dimensional array.
    /// </summary>
    /// <param name="array">Destination array.</param>
    public void CopyTo(IFreezeInfo[] array)
    {
      base.CopyTo(array, 0);
    }

    /// <summary>
    /// Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the collection.
    /// </summary>
    /// <param name="index">Start index</param>
    /// <param name="array">Destination array. Must be large enough</param>
    /// <param name="arrayIndex">Index in given array</param>
    /// <param name="count">Number of objects to copy</param>
    public void CopyTo(Int32 index, IFreezeInfo[] array, Int32 arrayIndex, Int32 count)
    {
      if (count < 0)
        throw new ArgumentOutOfRangeException("count");
      if (array == null)
        throw new ArgumentNullException("array");
      // Checked before arrayIndex so that an out-of-range source reports "index"; count is already
      // known to be non-negative, e.g. index 3 with count 2 needs Count of at least 5.
      if (index < 0 || index + count > Count)
        throw new ArgumentOutOfRangeException("index");
      if (arrayIndex < 0 || arrayIndex + count > array.Length)
        throw new ArgumentOutOfRangeException("arrayIndex");

      int copied = 0;
      int sourceIndex = index;
      int destIndex = arrayIndex;
      while (copied < count)
      {
        // Copies element by element through the read-only indexer, because the base CopyTo cannot
        // start at a source offset.
        array[destIndex++] = this[sourceIndex++];
        copied++;
      }
    }

    #endregion
  } /* class FreezeCollection */
}
