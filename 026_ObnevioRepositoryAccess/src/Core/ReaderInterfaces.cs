using System;
using System.Collections;
using System.Collections.Generic;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// A forward reader of repository objects: Read advances, Item is the current object.
    /// </summary>
    public interface IObnevioObjectReader<out T> : IEnumerable<T>, IEnumerable, IDisposable
    {
        bool IsClosed { get; }
        /// <summary>
        /// T is declared out, so it only appears in outputs such as Item. A reader of a derived
        /// item type can therefore be used as a reader of its base type.
        /// </summary>
        T Item { get; }
        void Close();
        /// <summary>
        /// Item is the object that Read last advanced to.
        /// </summary>
        bool Read();
        /// <summary>
        /// Reset is part of the contract next to enumeration; what it rewinds to is left to the
        /// implementation.
        /// </summary>
        void Reset();
    }
}

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The reader interfaces below add no members. Each one repeats the IEnumerable&lt;T&gt; its
    /// base already has and gives an item type a named reader type.
    /// </summary>
    public interface IAccountInfoReader : IObnevioObjectReader<IAccountInfo>, IEnumerable<IAccountInfo>
    {
    }

    public interface IAccountReferenceReader : IObnevioObjectReader<IAccountReference>, IEnumerable<IAccountReference>
    {
    }

    public interface IAuditReasonReader : IObnevioObjectReader<IAuditReason>, IEnumerable<IAuditReason>
    {
    }

    public interface IEntryLinkTypeInfoReader : IObnevioObjectReader<IEntryLinkTypeInfo>, IEnumerable<IEntryLinkTypeInfo>
    {
    }

    public interface IFieldInfoReader : IObnevioObjectReader<IFieldInfo>, IEnumerable<IFieldInfo>
    {
    }

    public interface IFormLogicRuleInfoReader : IObnevioObjectReader<IFormLogicRuleInfo>, IEnumerable<IFormLogicRuleInfo>
    {
    }

    public interface ILongOperationReader : IObnevioObjectReader<ILongOperation>, IEnumerable<ILongOperation>
    {
    }

    public interface IPageInfoReader : IObnevioObjectReader<IPageInfo>, IEnumerable<IPageInfo>
    {
    }

    public interface ITagInfoReader : IObnevioObjectReader<ITagInfo>, IEnumerable<ITagInfo>
    {
    }

    public interface ITemplateInfoReader : IObnevioObjectReader<ITemplateInfo>, IEnumerable<ITemplateInfo>
    {
    }

    /// <summary>
    /// The item here is the UserAreaInfo class, not an interface.
    /// </summary>
    public interface IUserAreaInfoReader : IObnevioObjectReader<UserAreaInfo>, IEnumerable<UserAreaInfo>
    {
    }

}

namespace Obnevio.RepositoryAccess.Data
{
    public interface ILfExternalTableInfoReader : IObnevioObjectReader<ILfExternalTableInfo>, IEnumerable<ILfExternalTableInfo>
    {
    }

}

namespace Obnevio.RepositoryAccess.Records
{
    public interface ICalendarCycleInfoReader : IObnevioObjectReader<ICalendarCycleInfo>, IEnumerable<ICalendarCycleInfo>
    {
    }

    public interface ICutoffCriterionInfoReader : IObnevioObjectReader<ICutoffCriterionInfo>, IEnumerable<ICutoffCriterionInfo>
    {
    }

    public interface IDispositionScheduleInfoReader : IObnevioObjectReader<IDispositionScheduleInfo>, IEnumerable<IDispositionScheduleInfo>
    {
    }

    /// <summary>
    /// The qualified Records.IEventInfo names this namespace's interface explicitly.
    /// </summary>
    public interface IEventInfoReader : IObnevioObjectReader<Records.IEventInfo>, IEnumerable<Records.IEventInfo>
    {
    }

    public interface IFreezeInfoReader : IObnevioObjectReader<IFreezeInfo>, IEnumerable<IFreezeInfo>
    {
    }

}
