/*
 * Declares the delegate signatures used for command, item-change, file, help, error, form, key and
 * permission events. It also declares read-only interfaces for a license file and the application
 * licenses it holds, with queries for expiry, features, add-ons and version matching.
 */
namespace Obnevio
{
    using System;
    using System.Collections.Generic;

    public delegate void VoidDelegate();

    public delegate void CommandClickHandler(object sender, Obnevio.CommandClickedArgs args);

    public delegate void CommandUpdateHandler(object sender, Obnevio.CommandUpdateArgs args);

    public delegate void StringEventHandler(object source, StringArgs e);

    public delegate void CommandEventHandler(object source, Obnevio.Project.Command e);

    public delegate void ItemNameChangedEventHandler(object item, StringArgs oldname);

    public delegate void ItemDescriptionChangedEventHandler(object item, StringArgs args);

    public delegate void ItemIconChangedEventHandler(object item, System.EventArgs args);

    public delegate void ItemTextChangedEventHandler(object item, StringArgs args);

    public delegate void AppSerializeHandler(object source, AppSerializeArgs e);

    /// <summary>
    /// The args are passed by ref, so a handler may replace the FileEventArgs instance and the
    /// raiser sees the new one.
    /// </summary>
    public delegate void FileEventHandler(object source, ref FileEventArgs e);

    /// <summary>
    /// Unlike the other handlers, the first parameter is a string id, not the sender.
    /// </summary>
    public delegate void HelpHandler(string id, HelpArgs e);

    public delegate void ErrorHandler(object source, ErrorEventArgs args);

    public delegate void FormChangedHandler(object source, FormEventArgs args);

    public delegate void KeyChangedEventHandler(object source, KeyChangedEventArgs e);

    public delegate void PermissionEventHandler(object source, PermissionArgs e);
}

namespace Obnevio
{
    using System;
    using System.Collections.Generic;

    public interface IApplicationLicense
    {
        System.Collections.Generic.List<string> AddOns { get; }

        System.Nullable<int> AgendaManagerProfiles { get; }

        string Company { get; }

        System.Collections.Generic.List<string> Connections { get; }

        System.Nullable<int> Databases { get; }

        System.Nullable<System.DateTime> Expiration { get; }

        System.Collections.Generic.List<string> Features { get; }

        string FingerPrint { get; }

        /// <summary>
        /// Typed as ValueType, so the value arrives boxed and callers must cast it to the expected
        /// struct.
        /// </summary>
        System.ValueType Guid { get; }

        string HostId { get; }

        string Name { get; }

        System.Nullable<int> PageLimit { get; }

        System.Nullable<int> PageRate { get; }

        int ProductId { get; }

        System.Nullable<int> PublicPortalLicenses { get; }

        System.Nullable<int> ReadOnlyNamedUsers { get; }

        System.Nullable<int> ReadOnlyUsers { get; }

        System.Nullable<int> ReadWriteNamedUsers { get; }

        System.Nullable<int> ReadWriteUsers { get; }

        string Serial { get; }

        string User { get; }

        string Version { get; }

        object ApplicationLicense { get; }
    }

    /// <summary>
    /// Extends IApplicationLicense with node locking, portal and named-user counts, and query
    /// methods over the same license.
    /// </summary>
    public interface IApplicationLicense82 : IApplicationLicense
    {
        bool IsNodeLocked { get; }

        System.Nullable<int> PublicPortalCpus { get; }

        System.Nullable<int> PublicPortalDualCpus { get; }

        System.Nullable<int> PublicPortalMultiCpus { get; }

        System.Nullable<int> PublicPortalUsers { get; }

        System.Nullable<int> ReadOnlyObnevioNamedUsers { get; }

        System.Nullable<int> ReadWriteObnevioNamedUsers { get; }

        int GetDaysLeft();

        bool IsAddOnPresent(string addOnText);

        bool IsExpired();

        bool IsFeaturePresent(string featureName);

        bool IsMatchingVersion(System.Version version);

        bool IsMatchingVersion(int majorVer, int minorVer);

        /// <summary>
        /// The int matchType overloads take an extra mode whose values are not defined in these
        /// interfaces.
        /// </summary>
        bool IsMatchingVersion(System.Version version, int matchType);

        bool IsMatchingVersion(int majorVer, int minorVer, int matchType);
    }

    public interface ILicenseFile
    {
        /// <summary>
        /// Each entry is an IApplicationLicense; callers needing the IApplicationLicense82 members
        /// must test and cast each one.
        /// </summary>
        System.Collections.Generic.IList<IApplicationLicense> Applications { get; }

        System.ValueType Guid { get; }

        bool IsFromSecondaryIssuer { get; }

        string LicenseDatabase { get; }

        string LicenseServer { get; }

        object ActualObject { get; }

        /// <summary>
        /// The three Validate overloads differ only in whether a port or a url is also given.
        /// </summary>
        void Validate(IApplicationLicense license);

        void Validate(IApplicationLicense license, int port);

        void Validate(IApplicationLicense license, string url);
    }
}
