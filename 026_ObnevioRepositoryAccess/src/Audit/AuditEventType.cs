using System;

namespace Obnevio.RepositoryAccess.Audit
{
	//
	// Auditing Events
	//
	[Serializable]
	//ADO.NET Repository API.
	public enum AuditEventType
	{
		//
		// Session Events
		//
		/// <summary>
		/// Not used.
		/// </summary>
		Reserved			= 0,

		/// <summary>
		/// Log in.
		/// </summary>
		LogIn				= 1,

		/// <summary>
		/// Log out.
		/// </summary>
		LogOut				= 2,

		/// <summary>
		/// Terminate session.
		/// </summary>
		TerminateSession	= 3,

		/// <summary>
		/// Change auditing.
		/// </summary>
		ChangeAuditing		= 4,

		/// <summary>
		/// Windows authenticaiton.
		/// </summary>
		WindowsAuthentication = 5,

		/// <summary>
		/// Associates windows account with Obnevio account.
		/// </summary>
		AssociateWindowsAndLfAccount = 6,


		//
		// Group / Account Events : Group/Account Managment
		//
		/// <summary>
		/// Creates an account.
		/// </summary>
		CreateAccount			= 7,

		/// <summary>
		/// Deletes an account.
		/// </summary>
		DeleteAccount			= 8,

		/// <summary>
		/// Modifies an account.
		/// </summary>
		ModifyAccount			= 9,

		/// <summary>
		/// Changes group membership.
		/// </summary>
		ChangeGroupMembership	= 10,

		/// <summary>
		/// Changes password.
		/// </summary>
		ChangePassword			= 11,


		//
		// Volume Events : Volume Management
		//
		/// <summary>
		/// Creates a volume.
		/// </summary>
		CreateVolume		= 12,

		/// <summary>
		/// Mounts a volume.
		/// </summary>
		MountVolume			= 13,

		/// <summary>
		/// Unmounts a volume.
		/// </summary>
		UnmountVolume		= 14,

		/// <summary>
		/// Exports a volume.
		/// </summary>
		ExportVolume		= 15,

		/// <summary>
		/// Attaches a volume.
		/// </summary>
		AttachVolume		= 16,

		/// <summary>
		/// Performs a volume rollover.
		/// </summary>
		RolloverVolume		= 17,

		/// <summary>
		/// Modifies a volume.
		/// </summary>
		ModifyVolume		= 18,

		/// <summary>
		/// Writes a volume's SD.
		/// </summary>
		WriteVolumeSD		= 19,

		/// <summary>
		/// Deletes a volume.
		/// </summary>
		DeleteVolume		= 20,


		//
		// Entry/Page/Edoc/Annotation Events : Doc Root
		//
		/// <summary>
		/// Creates a folder.
		/// </summary>
		CreateFolder		= 21,

		/// <summary>
		/// Creates a document.
		/// </summary>
		CreateDocument		= 22,

		/// <summary>
		/// Creates a shortcut.
		/// </summary>
		CreateShortcut		= 23,

		/// <summary>
		/// Deletes an entry.
		/// </summary>
		DeleteEntry			= 24,

		/// <summary>
		/// Moves an entry.
		/// </summary>
		MoveEntry			= 25,

		/// <summary>
		/// Copies an entry.
		/// </summary>
		CopyEntry			= 26,

		/// <summary>
		/// Migrates an entry.
		/// </summary>
		MigrateEntry		= 27,

		/// <summary>
		/// Sets an entry's field.
		/// </summary>
		SetEntryField		= 28,

		/// <summary>
		/// Links an entry.
		/// </summary>
		LinkEntry			= 29,

		/// <summary>
		/// Tags an entry.
		/// </summary>
		TagEntry			= 30,

		/// <summary>
		/// Wriets an eDocument.
		/// </summary>
		WriteEDoc			= 31,

		/// <summary>
		/// Exports a document.
		/// </summary>
		ExportDocument		= 32,

		/// <summary>
		/// Same as ExportDocument.
		/// </summary>
		ExportDoc			= ExportDocument,

		/// <summary>
		/// Exports an electronic document (same as ExportDocument).
		/// </summary>
		EdocExport			= ExportDocument,

		/// <summary>
		/// Prints a document.
		/// </summary>
		PrintDocument		= 33,

		/// <summary>
		/// Views a document.
		/// </summary>
		ViewDocument		= 34,

		/// <summary>
		/// Sets a version in a version group.
		/// </summary>
		SetVersionInVersionGroup = 35,

		/// <summary>
		/// Removes a document from its version group.
		/// </summary>
		RemoveFromVesionGroup	= 36,

		/// <summary>
		/// Modifies a page.
		/// </summary>
		ModifyPage		= 37,

		/// <summary>
		/// Creates a page.
		/// </summary>
		CreatePage		= 38,

		/// <summary>
		/// Deletes a page.
		/// </summary>
		DeletePages		= 39,

		/// <summary>
		/// Moves pages.
		/// </summary>
		MovePages		= 40,

		/// <summary>
		/// Copies pages.
		/// </summary>
		CopyPages		= 41,

		/// <summary>
		/// Creates an annotation.
		/// </summary>
		CreateAnnotation	= 42,

		/// <summary>
		/// Deletes an annotation.
		/// </summary>
		DeleteAnnotation	= 43,

		/// <summary>
		/// Modifies an annotation.
		/// </summary>
		ModifyAnnotation	= 44,

		/// <summary>
		/// Writes an entry's SD.
		/// </summary>
		WriteEntrySD		= 45,

		//
		// (Doc Type/Fields) : Template Management
		//
		/// <summary>
		/// Creates a field.
		/// </summary>
		CreateField		= 46,

		/// <summary>
		/// Deletes a field.
		/// </summary>
		DeleteField		= 47,

		/// <summary>
		/// Modifies a field.
		/// </summary>
		ModifyField		= 48,

		/// <summary>
		/// Writes a field's SD.
		/// </summary>
		WriteFieldSD		= 49,

		/// <summary>
		/// Creates a template.
		/// </summary>
		CreateTemplate	= 50,

		/// <summary>
		/// Deletes a template.
		/// </summary>
		DeleteTemplate	= 51,

		/// <summary>
		/// Modifies a template.
		/// </summary>
		ModifyTemplate	= 52,

		/// <summary>
		/// Assigns a template to an entry.
		/// </summary>
		AssignTemplateToEntry	= 53,

		/// <summary>
		/// Adds a field to a template.
		/// </summary>
		AddFieldToTemplate	= 54,

		/// <summary>
		/// Removed a field from a template.
		/// </summary>
		RemoveFieldFromTemplate	= 55,

		/// <summary>
		/// Moves a field in a template.
		/// </summary>
		MoveFieldInTemplate	= 56,

		/// <summary>
		/// Writes a template's SD.
		/// </summary>
		WriteTemplateSD	= 57,


		//
		// Tag/Link Events : Tag & Link Types
		//
		/// <summary>
		/// Creates a tag.
		/// </summary>
		CreateTag			= 58,

		/// <summary>
		/// Deletes a tag.
		/// </summary>
		DeleteTag			= 59,

		/// <summary>
		/// Modifies a tag.
		/// </summary>
		ModifyTag			= 60,

		/// <summary>
		/// Creates a link type.
		/// </summary>
		CreateLinkType		= 61,

		/// <summary>
		/// Deletes a link type.
		/// </summary>
		DeleteLinkType		= 62,

		/// <summary>
		/// Modifies a link type.
		/// </summary>
		ModifyLinkType		= 63,


		// 
		// Search Events
		//
		/// <summary>
		/// Searches an entry/volume.
		/// </summary>
		Search			= 64,


		//
		// Disposition Events
		//
		/// <summary>
		/// Adds/Edits a transfer.
		/// </summary>
		AddEditTransfer	= 65,

		/// <summary>
		/// Deletes a transfer.
		/// </summary>
		DeleteTransfer	= 66,

		/// <summary>
		/// Creates/Edits a disposition schedule.
		/// </summary>
		AddEditDispSched = 67,

		/// <summary>
		/// Deletes a disposition schedule.
		/// </summary>
		DeleteDispSched = 68,

		/// <summary>
		/// Creates/Edits a cutoff.
		/// </summary>
		AddEditCoff		= 69,

		/// <summary>
		/// Deletes a cutoff.
		/// </summary>
		DeleteCoff		= 70,

		/// <summary>
		/// Creates/Edits an event.
		/// </summary>
		AddEditEventDefinition = 71,

		/// <summary>
		/// Deletes an event.
		/// </summary>
		DeleteEventDefinition  = 72,

		/// <summary>
		/// Sets event date on a folder/document.
		/// </summary>
		SetEventDate		= 73,

		/// <summary>
		/// Unsets a folder/document's Critical Event Date.
		/// </summary>
		UnsetEventDate		= 74,

		/// <summary>
		/// Sets cutoff date on a folder.
		/// </summary>
		Cutoff				= 75,

		/// <summary>
		/// Sets uncutoff date on a folder.
		/// </summary>
		Uncutoff			= 76,

		/// <summary>
		/// Freezes a folder/document.
		/// </summary>
		Freeze				= 77,

		/// <summary>
		/// Unfreezes a folder.
		/// </summary>
		Unfreeze			= 78,

		/// <summary>
		/// Closes a folder.
		/// </summary>
		CloseFolder			= 79,

		/// <summary>
		/// Re-opens a folder.
		/// </summary>
		ReopenFolder		= 80,

		/// <summary>
		/// Not used.
		/// </summary>
		CreateFilePlan		= 81,

		/// <summary>
		/// Not used.
		/// </summary>
		ChangeFilePlan		= 82,

		/// <summary>
		/// Not used.
		/// </summary>
		ConfirmFinalDisposition = 83,

		/// <summary>
		/// Not used.
		/// </summary>
		ConfirmTransfer		= 84,

		/// <summary>
		/// Not used.
		/// </summary>
		SetAlternateDispositionTrigger = 85,

		/// <summary>
		/// Not used.
		/// </summary>
		UnsetAlternateDispositionTrigger = 86,

		/// <summary>
		/// Not used.
		/// </summary>
		AddCoffEvent		= 87,

		/// <summary>
		/// Not used.
		/// </summary>
		DeleteCoffEvent		= 88,

		/// <summary>
		/// Not used.
		/// </summary>
		ReviewVitalRecord	= 89,

		/// <summary>
		/// Add/Edit a calendar cycle.
		/// </summary>
		AddEditCalendarCycle = 90,

		/// <summary>
		/// Delete a calendar cycle.
		/// </summary>
		DeleteCalendarCycle = 91,

		/// <summary>
		/// Add/Edit a location.
		/// </summary>
		AddEditLocation = 92,

		/// <summary>
		/// Delete a locaiton.
		/// </summary>
		DeleteLocation = 93,

		/// <summary>
		/// Purge audit logs.
		/// </summary>
		PurgeAuditLogs = 94,

		/// <summary>
		/// Export a briefcase.
		/// </summary>
		ExportBriefcase = 95,	

		/// <summary>
		/// Assigns a tag to a trustee.
		/// </summary>
		AssignTagToTrustee = 96,

		/// <summary>
		/// Change an entry's owner.
		/// </summary>
		ChangeEntryOwner = 97,

		/// <summary>
		/// Changes the filter expression.
		/// </summary>
		ChangeFilterExpression = 98,


		//
		// ESRA Events
		//

		/// <summary>
		/// Recycles an entry.
		/// </summary>
		RecycleEntry 	= 99,

		/// <summary>
		/// Restores an entry.
		/// </summary>
		RestoreEntry	= 100,

		/// <summary>
		/// Purge a entry.
		/// </summary>
		PurgeEntry		= 101,

		/// <summary>
		/// Set repository option.
		/// </summary>
		SetRepositoryOption = 102,

		/// <summary>
		/// Persistently locks an entry.
		/// </summary>
		PersistentLockEntry = 103,

		/// <summary>
		/// Persistently unlocks an entry.
		/// </summary>
		PersistentUnlockEntry = 104,

		/// <summary>
		/// A custom audit event.
		/// </summary>
		CustomAudit = 105,

		/// <summary>
		/// Move annotation event.
		/// </summary>
		MoveAnnotation	= 106,

		/// <summary>
		/// Register an Ldap profile.
		/// </summary>
		RegisterLdapProfile = 107,

		/// <summary>
		/// Unregister an Ldap profile.
		/// </summary>
		UnregisterLdapProfile = 108,

		/// <summary>
		/// Modify an Ldap profile.
		/// </summary>
		ModifyLdapProfile = 109,

		/// <summary>
		/// Recycle a page.
		/// </summary>
		RecyclePage = 110,

		/// <summary>
		/// Restore a page.
		/// </summary>
		RestorePage = 111,

		/// <summary>
		/// Purge a page.
		/// </summary>
		PurgePage = 112,

		/// <summary>
		/// Delete the master eDoc.
		/// </summary>
		DeleteEDoc = 113,

		/// <summary>
		/// Recycle the master eDoc.
		/// </summary>
		RecycleEDoc = 114,

		/// <summary>
		/// Restore the master eDoc.
		/// </summary>
		RestoreEDoc = 115,

		/// <summary>
		/// Purge the master eDoc.
		/// </summary>
		PurgeEDoc = 116,

		/// <summary>
		/// Write the alternate eDoc.
		/// </summary>
		WriteAltEDoc = 117,

		/// <summary>
		/// Delete the alternate eDoc.
		/// </summary>
		DeleteAltEDoc = 118,

		/// <summary>
		/// Set the SecDescTag.
		/// </summary>
		WriteSecDescTag = 119,

		/// <summary>
		/// Group membership watermark for audit report.
		/// </summary>
		GroupWatermarkTrustee = 120,

		/// <summary>
		/// Register an Email profile.
		/// </summary>
		RegisterEmailProfile	= 121,

		/// <summary>
		/// Unregister a Email profile.
		/// </summary>
		UnRegisterEmailProfile	= 122,

		/// <summary>
		/// Modify a Email profile.
		/// </summary>
		ModifyEmailProfile		= 123,

		/// <summary>
		/// View a folder's contents.
		/// </summary>
		ViewFolder				= 124,

		/// <summary>
		/// A folder is listed.
		/// </summary>
		EntryListed				= 125,

		/// <summary>
		/// Create a class level.
		/// </summary>
		CreateClassLevel = 126,

		/// <summary>
		/// Delete a class level.
		/// </summary>
		DeleteClassLevel = 127,

		/// <summary>
		/// Modify a class level.
		/// </summary>
		ModifyClassLevel = 128,

		/// <summary>
		/// Change an entry's class level.
		/// </summary>
		ChangeEntryClassLevel = 129,

		/// <summary>
		/// Create a document signature.
		/// </summary>
		CreateDocumentSignature = 130,

		/// <summary>
		/// Delete a document signature.
		/// </summary>
		DeleteDocumentSignature = 131,

		/// <summary>
		/// Add a certificate.
		/// </summary>
		AddCertificate = 132,

		/// <summary>
		/// Delete a certificate.
		/// </summary>
		DeleteCertificate = 133,

		/// <summary>
		/// Time stamp a document.
		/// </summary>
		TimeStamp = 134,

		/// <summary>
		/// Put a document under version control.
		/// </summary>
		PutUnderVersionControl = 135,

		/// <summary>
		/// Check out a document.
		/// </summary>
		CheckOut = 136,

		/// <summary>
		/// Check in a document.
		/// </summary>
		CheckIn = 137,

		/// <summary>
		/// Copy a version.
		/// </summary>
		CopyVersion = 138,

		/// <summary>
		/// Delete a version.
		/// </summary>
		DeleteVersion = 139,

		/// <summary>
		/// Revert to a version.
		/// </summary>
		RevertToVersion = 140,

		/// <summary>
		/// Change revision comment.
		/// </summary>
		ChangeVersionComment = 141,
		/// <summary>
		/// ChangeRevisionComment is an alias sharing 141 with ChangeVersionComment. Both names
		/// parse to the same value, ToString may return either name, and a switch cannot list both
		/// as case labels. Values are explicit and part of a [Serializable] type, so renumbering
		/// changes what an existing value means.
		/// </summary>
		ChangeRevisionComment = 141,

		/// <summary>
		/// Change revision's label.
		/// </summary>
		ChangeVersionLabel = 142,
		/// <summary>
		/// Same aliasing for 142: ChangeRevisionLabel equals ChangeVersionLabel, so a comparison
		/// against either name matches the same event.
		/// </summary>
		ChangeRevisionLabel = 142,


		//
		// RepositoryAPI.Test.7.1 Events
		//

		/// <summary>
		/// Delete a volume with a reason.
		/// </summary>
		DeleteVolumeWithReason			= 143,

		/// <summary>
		/// Delete an entry with a reason.
		/// </summary>
		DeleteEntryDataWithReason		= 144,

		//
		// RepositoryAPI.rr.Test.10.0 Events
		//

		/// <summary>
		/// Create journal.
		/// </summary>
		CreateJournal = 145,

		/// <summary>
		/// Delete journal.
		/// </summary>
		DeleteJournal = 146,

		/// <summary>
		/// Create a business process.
		/// </summary>
		CreateBusinessProcess = 147,

		/// <summary>
		/// Modify a business process.
		/// </summary>
		ModifyBusinessProcess = 148,

		/// <summary>
		/// Delete a business process.
		/// </summary>
		DeleteBusinessProcess = 149,

		/// <summary>
		/// Execute a business process.
		/// </summary>
		ExecuteBusinessProcess = 150,

		/// <summary>
		/// Share a document.
		/// </summary>
		ShareDocument = 151
	}
}
