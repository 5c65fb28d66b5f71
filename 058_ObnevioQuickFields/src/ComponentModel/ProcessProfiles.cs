/*
 * Models QuickFields process profiles as a root that owns one public and one personal profile
 * collection, plus the profile type itself. Each collection creates new profiles with unique names
 * from QFProcessProfile.GetUniqueName. That method reads the current session's root through its
 * Managable properties, so the chosen property must be non-null when it is called. The root and
 * each profile implement ISupportTokens with no tokens of their own, and pass available-token
 * queries to the parent session's PreProcessing when there is one. FindItem resolves a key by
 * searching the root, its two collections, their profiles and each profile's proxies.
 */
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.ComponentModel;
using System.Collections.Generic;
using Obnevio.QuickFields.ComponentModel.Design;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Obnevio.QuickFields.UI;

namespace Obnevio.QuickFields.ComponentModel
{
    /// <summary>
    /// A collection of personal process profiles for QuickFields.
    /// </summary>
	[EditPanelHeader()]
	[Designer(typeof(QFProcessProfilesBaseDesigner), typeof(BPItemDesigner))]
	[WizardIgnore(true)]
	[BPItem(AdminItem=true)]
	[HelpTopic(Keyword="Process Profiles")]
	public class QFPersonalProcessProfiles : PersonalProcessProfiles
	{

        /// <summary>
        /// Returns the collection itself. The attributes attach ProcessProfilesBaseEditControl to
        /// it and hide it from the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(true)]
		[SRDisplayName("PersonalProcessProfiles")]	
		[EditPanelDisplayOptions(Border=0, TitleBorderOnly=false), EditControl(typeof(ProcessProfilesBaseEditControl), false)]
        [DesignerVisible(false)]
		public QFPersonalProcessProfiles ReorderControl
		{
			get
			{
				return this;
			}
		}

        public override ProcessProfile CreateProfile()
        {
            // Resources.Profile is the base name. With useCopyFormat false, a clash produces
            // DuplicateNameFormat2 names numbered from 2, and isPublic false checks against the
            // personal list.
            string name = QFProcessProfile.GetUniqueName(Resources.Profile, false, false);
            // The new profile is marked personal, to match this collection.
            QFProcessProfile profile = new QFProcessProfile(name, false);
            return profile;
        }
	}

    /// <summary>
    /// A process profile for QuickFields with personal and public settings.
    /// </summary>
	[EditPanelHeader()]
	[Designer(typeof(QFProcessProfileDesigner), typeof(BPItemDesigner))]
	[WizardIgnore(true)]
	public partial class QFProcessProfile : ProcessProfile, ISupportTokens
	{
        /// <summary>
        /// One empty read-only list, shared by all profiles and returned wherever there are no
        /// tokens.
        /// </summary>
        private static ReadOnlyCollection<Token> emptyList = new ReadOnlyCollection<Token>(new List<Token>());

        public event TokenNameChangedEventHandler TokenNameChanged;
        public event TokenDeletedEventHandler TokenRemoved;

        public QFProcessProfile()
        {
        }
        public QFProcessProfile(string name, bool isPublic)
        {
            this.Name = name;
            this.IsPublic = isPublic;
        }
        
		[EditPanelDisplayOptions(Border=0, TitleBorderOnly=false), EditControl(typeof(ProcessProfileEditControl), false)]
		[SRInstructions("ProfileProcessesManager_Reorder_Instr1"), SRDisplayName("ProfileProcessesManager_Reorder")]
		[Sortable(5)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerVisible(false)]
		public ProcessProfile ReorderControl
		{
			get { return this; }
		}

        public virtual Token GetToken(string tokenName)
        {
            return null; //there are no tokens inside qf process profile
        }
        public ReadOnlyCollection<Token> GetTokens()
        {
            return emptyList;
        }
        public ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
        {
            // The profile is cast to ISessionItem to read Parent. When that parent is not a
            // Session, or has no PreProcessing, the empty list is returned.
            Session session = (this as ISessionItem).Parent as Session;
            if (session != null && session.PreProcessing != null)
            {
                return session.PreProcessing.GetAvailableTokens(currentItemKey);
            }
            else
            {
                return emptyList;
            }
        }

        protected virtual void OnTokenRemoved()
        {
            // Handlers receive an empty token name.
            if (TokenRemoved != null)
                TokenRemoved(string.Empty);
        }

        protected virtual void OnTokenNameChanged()
        {
            if (TokenNameChanged != null)
                TokenNameChanged(string.Empty, string.Empty);
        }

        /// <summary>
        /// Returns proposedName unchanged when no profile in the chosen list has exactly that name.
        /// Otherwise it tries numbered variants until one is free.
        /// </summary>
        public static string GetUniqueName(string proposedName, bool useCopyFormat, bool isPublic)
        {
            int count = 0;
            string name = proposedName;
            IList<ProcessProfile> list;
            // The list comes from the current session's root, cast to QFProcessProfilesRoot. In
            // operator mode without the matching manage right, the Managable property returns
            // null.
            if (isPublic)
                list = (BPManager.Instance.CurrentSession.ProcessProfilesRoot as QFProcessProfilesRoot).ManagablePublicProfiles;
            else
                list = (BPManager.Instance.CurrentSession.ProcessProfilesRoot as QFProcessProfilesRoot).ManagablePersonalProfiles;
            bool hasDupe = false;
            foreach (ProcessProfile item in list)
            {
                // The string == comparison is ordinal and case-sensitive, so Scan and scan count
                // as different names.
                if (item.Name == name)
                {
                    hasDupe = true;
                    break;
                }
            }
            if (hasDupe)
            {
                // Each pass builds the candidate from proposedName and count, never from the
                // previous candidate, so names do not accumulate suffixes.
                while (hasDupe)
                {
                    hasDupe = false;
                    count++;
                    if (useCopyFormat)
                    {
                        // With the copy format, count 1 uses CopyFormat with only the name, and
                        // count 2 onward uses CopyFormat2 with the count. The sequence is
                        // CopyFormat, then CopyFormat2 with 2, then with 3, and so on.
                        if (count == 1)
                        {
                            name = string.Format(Resources.CopyFormat, proposedName);
                        }
                        else
                        {
                            name = string.Format(Resources.CopyFormat2, proposedName, count);
                        }
                    }
                    else
                    {
                        // Without the copy format the number passed is count + 1, so the first
                        // retry is numbered 2 and the next 3, leaving the bare name as the implied
                        // first.
                        name = string.Format(Resources.DuplicateNameFormat2, proposedName, count + 1);
                    }
                    hasDupe = false;
                    // The whole list is rescanned for each candidate, and the loop stops at the
                    // first candidate no profile uses.
                    foreach (ProcessProfile item in list)
                    {
                        if (item.Name == name)
                        {
                            hasDupe = true;
                            break;
                        }
                    }
                }
            }
            return name;
        }
    }

    /// <summary>
    /// A collection of all user process profiles for QuickFields.
    /// </summary>
    [EditPanelHeader()]
    [WizardIgnore(true)]
	[HelpTopic(Keyword = "Process Profiles")]
	[Designer(typeof(QFProcessProfilesRootDesigner), typeof(BPItemDesigner))]
    public partial class QFProcessProfilesRoot : ProcessProfilesRoot, ISupportTokens
    {
        /// <summary>
        /// The fields always hold both collections, whatever the operator rights. The Managable
        /// properties filter access, while the GetAll methods, FindItem and the constructor use the
        /// fields directly.
        /// </summary>
        protected QFPublicProcessProfiles publicProfiles;
        protected QFPersonalProcessProfiles personalProfiles;

        public event TokenNameChangedEventHandler TokenNameChanged;
        public event TokenDeletedEventHandler TokenRemoved;

        [Browsable(false)]
        public QFPublicProcessProfiles ManagablePublicProfiles
        {
            get
            {
                // With no current session, or outside operator display mode, the collection is
                // returned unconditionally. In operator mode it is returned only when
                // ManagePublicProfiles is held, and null otherwise.
                if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Operator)
                {
                    if (QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.ManagePublicProfiles))
                        return publicProfiles;
                    else
                        return null;
                }
                else
                    return publicProfiles;
            }
            set { publicProfiles = value; }
        }

        [Browsable(false)]
        public QFPersonalProcessProfiles ManagablePersonalProfiles
        {
            get
            {
                // Same rule as the public property, but checked against ManagePersonalProfiles.
                if (QFManager.CurrentSession != null && QFManager.CurrentSession.DisplayMode == SessionDisplayMode.Operator)
                {
                    if (QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.ManagePersonalProfiles))
                        return personalProfiles;
                    else
                        return null;
                }
                else
                    return personalProfiles;
            }
            set { personalProfiles = value; }
        }
        /// <summary>
        /// The setters assign the fields directly. Parent is set through the fields too, since each
        /// getter can return null in operator mode without the right.
        /// </summary>
        public QFProcessProfilesRoot():base()
        {
            // create a public and a personal process profiles ...
            this.ManagablePublicProfiles = new QFPublicProcessProfiles();
            this.publicProfiles.Parent = this;
            this.ManagablePersonalProfiles = new QFPersonalProcessProfiles();
            this.personalProfiles.Parent = this;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(true)]
		[SRDisplayName("ProfileProcessesManager_Classes")]
        [EditPanelDisplayOptions(Border = 0, TitleBorderOnly = false), EditControl(typeof(ProcessProfilesStatsEditControl), false)]
        [DesignerVisible(false)]
		public ProcessProfilesRoot ReorderControl
		{
			get
			{
				return this;
			}
		}
        
        [Browsable(false)]
        public QFPublicProcessProfiles GetAllPublicProfiles()
        {
            return this.publicProfiles;
        }

        [Browsable(false)]
        public QFPersonalProcessProfiles GetAllPersonalProfiles()
        {
            return this.personalProfiles;
        }

        /// <summary>
        /// Search order is the root, the public collection, the personal collection, then each
        /// public profile and its proxies, then each personal profile and its proxies. The first
        /// match is returned, and null means no match.
        /// </summary>
        public ISessionItem FindItem(string key)
        {
            if (this.Key == key)
                return this;
            else if (this.publicProfiles.Key == key)
                return this.publicProfiles;
            else if (this.personalProfiles.Key == key)
                return this.personalProfiles;
            else
            {
                foreach (ProcessProfile item in this.publicProfiles)
                {
                    //  This is general "key" for profile which in this case a public profile,
                    if (item.Key == key)
                        return item;
                    // Enumerating a profile yields its ProcessProxy entries, which are matched
                    // against the key too.
                    foreach (ProcessProxy proxy in item)
                    {
                        //  This is general key for a proxy...
                        if (proxy.Key == key)
                            return proxy;
                    }
                }
                foreach (ProcessProfile item in this.personalProfiles)
                {
                    //  This is general "key" for profile which in this case is a personal profile,
                    if (item.Key == key)
                        return item;
                    foreach (ProcessProxy proxy in item)
                    {
                        //This is general key for a proxy...
                        if (proxy.Key == key)
                            return proxy;
                    }
                }
                return null;
            }
        }

        protected virtual void OnTokenRemoved()
        {
            if (TokenRemoved != null)
                TokenRemoved(string.Empty);
        }

        protected virtual void OnTokenNameChanged()
        {
            if (TokenNameChanged != null)
                TokenNameChanged(string.Empty, string.Empty);
        }

        private static ReadOnlyCollection<Token> emptyList = new ReadOnlyCollection<Token>(new List<Token>());

        public virtual Token GetToken(string tokenName)
        {
            return null; 
        }
        public ReadOnlyCollection<Token> GetTokens()
        {
            return emptyList;
        }
        public ReadOnlyCollection<Token> GetAvailableTokens(string currentItemKey)
        {
            // Parent is read directly here, and tokens are forwarded only when that parent is a
            // Session with PreProcessing set.
            Session session = this.Parent as Session;
            if (session != null && session.PreProcessing != null)
            {
                return session.PreProcessing.GetAvailableTokens(currentItemKey);
            }
            else
            {
                return emptyList;
            }
        }
    }

    /// <summary>
    /// Represents a collection of public process profiles in QuickFields.
    /// </summary>
	[EditPanelHeader()]
	[WizardIgnore(true)]
    [Designer(typeof(QFProcessProfilesBaseDesigner), typeof(BPItemDesigner))]
	[HelpTopic(Keyword="Process Profiles")]
	[BPItem(AdminItem=true)]
    public class QFPublicProcessProfiles : PublicProcessProfiles
    {

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(true)]
		[SRDisplayName("PublicProcessProfiles")]
		[EditPanelDisplayOptions(Border=0, TitleBorderOnly=false), EditControl(typeof(ProcessProfilesBaseEditControl), false)]
		[DesignerVisible(false)]
		public QFPublicProcessProfiles ReorderControl
		{
			get
			{
				return this;
			}
		}

        public override ProcessProfile CreateProfile()
        {
            // Same as the personal collection, except the public list is checked and the new
            // profile is marked public.
            string name = QFProcessProfile.GetUniqueName(Resources.Profile, false, true);    
            QFProcessProfile profile = new QFProcessProfile(name, true);
            return profile;
        }
    }

}
