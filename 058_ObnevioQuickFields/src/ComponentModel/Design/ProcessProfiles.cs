/*
 * Supplies the designers for QuickFields process profiles and their collections, each returning a
 * shared static ConfigurationTheme as its custom theme. The designer for a single profile also
 * adjusts pasted copies and limits paste and delete by operator rights. A copied profile gets a
 * unique name from QFProcessProfile.GetUniqueName, checked against the public or personal list of
 * the drop target, before the base paste handling runs.
 */
using Obnevio.BatchProcessor.ComponentModel.Design;
using Obnevio.BatchProcessor;
using Obnevio.ComponentModel;
using Obnevio.BatchProcessor.ComponentModel;
using System.ComponentModel.Design;
using Obnevio.QuickFields;

namespace Obnevio.QuickFields.ComponentModel.Design
{
    /// <summary>
    /// Provides a designer for all-user process profiles for QuickFields.
    /// </summary>
	public class QFProcessProfilesBaseDesigner : ProcessProfilesBaseDesigner
	{
		/// <summary>
		/// The field is static, so every designer of this type shares one theme, and CustomTheme
		/// always returns that same object.
		/// </summary>
		private static ConfigurationTheme theme = new ConfigurationTheme();
        
		public override bool SupportCustomTheme
		{
			get { return true; }
		}

		public override BPTheme CustomTheme
		{
			get
			{
				return theme;
			}
		}
               
        public QFProcessProfilesBaseDesigner():base()
        {
        }
	}

    /// <summary>
    /// Provides a designer for process profiles for QuickFields.
    /// </summary>
	public class QFProcessProfileDesigner : ProcessProfileDesigner
	{
		private static ConfigurationTheme theme = new ConfigurationTheme();
        
        public override bool SupportCustomTheme
        {
            get { return true; }
        }

        public override BPTheme CustomTheme
        {
            get
            {
                return theme;
            }
        }
        
        public override bool ProcessPastedItem(ISessionItem originalItem, ref ISessionItem newItem, ISessionItem targetItem, int index, bool fromCopy, bool fromDrag, ref bool hasChanged)
        {
            // The copy branch below needs the pasted item to be a QFProcessProfile and the
            // original to be a ProcessProfile.
            QFProcessProfile newProfile = newItem as QFProcessProfile;
            // Only a copy onto a target is renamed. A move, or a paste with no target, keeps its
            // name, and a target that is neither profile list leaves Name and IsPublic unchanged.
            if (fromCopy && (targetItem != null))
            {
                ProcessProfile processProfile = originalItem as ProcessProfile;
                if (targetItem.ItemType == SessionItemType.PublicProfiles)
                {
                    // The name is made unique with the copy format within the public list. Pasting
                    // a profile named Scan where a Scan already exists gives the CopyFormat name
                    // for Scan, and IsPublic is then set to match the destination.
                    newProfile.Name = QFProcessProfile.GetUniqueName(processProfile.Name, true, true);
                    newProfile.IsPublic = true;
                }
                else if (targetItem.ItemType == SessionItemType.PersonalProfiles)
                {
                    newProfile.Name = QFProcessProfile.GetUniqueName(processProfile.Name, true, false);
                    newProfile.IsPublic = false;
                }
            }
            // The base paste handling runs in every case, after any renaming, and its result is
            // returned.
            return base.ProcessPastedItem(originalItem, ref newItem, targetItem, index, fromCopy, fromDrag, ref hasChanged);
        }

        protected override bool CanPasteItem(SessionItemType sessionItemType, ISessionItem clipboardItem)
        {
            bool allowPaste = base.CanPasteItem(sessionItemType, clipboardItem);
            // The right checked depends on the visibility of the profile this designer edits. The
            // &= keeps a false base result false, whatever rights are held.
            if ((this.Item as QFProcessProfile).IsPublic)
            {
                allowPaste &= QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.ManagePublicProfiles);
            }
            else
            {
                allowPaste &= QFManager.HasOperatorRight(QFSettings.OperatorRightsSetting.ManagePersonalProfiles);
            }
            return allowPaste;
        }

        /// <summary>
        /// The base result is kept and narrowed. Deletion is allowed when the base allows it and
        /// the matching manage right is held, or always when the options say MustAllow.
        /// </summary>
        protected override bool CanDeleteItem(DeleteItemOptions deleteOptions)
        {
            bool isAllowed = base.CanDeleteItem(deleteOptions);
            QFSettings.OperatorRightsSetting operatorRight;
            if ((this.Item as QFProcessProfile).IsPublic)
                operatorRight = QFSettings.OperatorRightsSetting.ManagePublicProfiles;
            else
                operatorRight = QFSettings.OperatorRightsSetting.ManagePersonalProfiles;
            // For example, a base result of true with the right missing gives false, unless
            // MustAllow is set.
            return (isAllowed && QFManager.HasOperatorRight(operatorRight)) || deleteOptions.MustAllow;
        }
	}



    /// <summary>
    /// Provides a designer for all user collections of process profiles for QuickFields.
    /// </summary>
	public class QFProcessProfilesRootDesigner : ProcessProfilesRootDesigner
	{
		private static ConfigurationTheme theme = new ConfigurationTheme();
        
		public override bool SupportCustomTheme
		{
			get { return true; }
		}

		public override BPTheme CustomTheme
		{
			get
			{
				return theme;
			}
		}

        public QFProcessProfilesRootDesigner():base()
        {
        }
    }

}
