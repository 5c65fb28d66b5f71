using System;
using System.Collections;
using System.Collections.Generic;
using Obnevio.RepositoryAccess.Data;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// An object of the repository: bound to a session, saved and refreshed as a whole.
    /// </summary>
    public interface IObnevioObject
    {
        /// <summary>
        /// The session the object's requests go through.
        /// </summary>
        ISession Session { get; set; }
        bool IsConnected { get; }
        bool IsModified { get; }
        bool IsNew { get; }
        void Refresh(bool keepChanges);
        void Save();
    }

    /// <summary>
    /// A repository object with its own access control list.
    /// </summary>
    public interface ISecureObnevioObject : IObnevioObject
    {
    }

    /// <summary>
    /// A page of a document: number, parts and their sizes.
    /// </summary>
    public interface IPageContents
    {
        int EntryId { get; }
        long PageId { get; }
        int PageNumber { get; }
        long ImageDataSize { get; }
        long TextDataSize { get; }
        long LocationsDataSize { get; }
        int ImageWidth { get; }
        int ImageHeight { get; }
        int ImageXResolution { get; }
        int ImageYResolution { get; }
        int ImageRotationAngle { get; }
        PageRotation ImageRotation { get; }
        ICollection<AnnotationBase> GetAnnotations();
        /// <summary>
        /// Opens a stream over one part of the page.
        /// </summary>
        ObnevioReadStream ReadPagePart(PagePart pagePart);
        System.IO.StreamReader ReadTextPagePart();
    }

    /// <summary>
    /// A page of a document, with its operations.
    /// </summary>
    public interface IPageInfo : IPageContents, IObnevioObject
    {
        string LockToken { get; set; }
        void Refresh();
        /// <summary>
        /// The size of the part is given up front, before any bytes are written.
        /// </summary>
        System.IO.Stream WritePagePart(PagePart pagePart, long size);
        System.IO.TextWriter WriteTextPagePart();
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IAccountFactory
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IFormLogicRuleFactory
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IFormLogicRuleInfo : IObnevioObject
    {
        int FieldId { get; }
        bool IsValueRequired { get; }
        int[] ParentFields { get; }
        ILfDataReader GetDataReader(FieldValueCollection fieldVals);
        /// <summary>
        /// The second overload also takes the index by reference, so it can be read and changed by
        /// the call.
        /// </summary>
        ILfDataReader GetDataReader(FieldValueCollection fieldVals, ref int index);
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IGroupInfo : IAccountInfo
    {
        IAccountReferenceCollection Members { get; }
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IIndexConfiguration
    {
        ISession Session { get; }
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface ILFSecurityIdentifierCollection
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface ILfDirectoryEntry
    {
        ISession Session { get; }
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface ILfDirectorySearcher
    {
        ISession Session { get; set; }
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface ILfLocale
    {
        string LocaleName { get; }
        string TokenSpelling { get; }
        string Format(object value, LocaleFormat format);
        string FormatCustom(object value, string format);
        string FormatCurrency(object value, string currencySymbol);
        DateTime ToLocalTime(DateTime utcTime);
        /// <summary>
        /// Time-of-day overload of the DateTime conversion above.
        /// </summary>
        TimeOfDay ToLocalTime(TimeOfDay utcTime);
        DateTime ToUniversalTime(DateTime localTime);
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IListingBase<T>
    {
        ISession Session { get; }
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface ILongOperation : IObnevioObject
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface ILongOperationFactory
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IPageDifferenceReport
    {
        ISession Session { get; }
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IPersistentLock : IObnevioObject
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IRecordSeriesInfo : IFolderInfo
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IRecycleBinFactory
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IRecycleBinListing : IListingBase<RecycleBinListingRow>
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IRepository
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IRepositoryFactory
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IRepositoryOptions
    {
        ISession Session { get; }
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IRepositoryOptionsManager
    {
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface IRepositoryRegistration
    {
        string Name { get; }
        string ServerName { get; }
        int Port { get; }
        int SecurePort { get; }
        int NotificationsPort { get; }
        bool UseTls { get; }
        string GetIdnName();
        Server GetServer();
    }
}

namespace Obnevio.RepositoryAccess
{
    public interface ISearch
    {
        ISession Session { get; }
        ISearch RefineSearch();
        ISearchResultListing GetResultListing(SearchListingSettings settings);
        /// <summary>
        /// Same as the overload above, with a preload count.
        /// </summary>
        ISearchResultListing GetResultListing(SearchListingSettings settings, int preload);
    }
}

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// ISerializable, so a result listing can be serialized with its search.
    /// </summary>
    public interface ISearchResultListing : IEntryListingBase, System.Runtime.Serialization.ISerializable
    {
        ISearch Search { get; }
    }
}

