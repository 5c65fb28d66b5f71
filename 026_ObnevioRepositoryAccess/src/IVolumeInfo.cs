using System;
using System.Runtime.Serialization;
using System.Security.Principal;
using MileVia.Security.Principal;

namespace Obnevio.RepositoryAccess
{
	/// <summary>
	/// Contains a collection of information about the volume, including its name, identifier, path, and so on.
	/// </summary>
	/// <remarks>
	///	<para>
	///	Instances of <see cref="IVolumeInfo"/> contain information about the volume, including its name, path, and
	/// <see cref="VolumeType"/>. A single instance is scoped to an
	/// individual session. Even if the server notifies
	/// this <see cref="IVolumeInfo"/> that information about the volume has changed, a new 
	/// <see cref="IVolumeInfo"/>
	/// object will be created and this object will not change.
	/// </para>
	/// </remarks>
	public interface IVolumeInfo : ISecureObnevioObject, IObnevioObject
	{
		/// <summary>
		/// EncryptionAlgorithm can be set, but IsEncrypted has no setter.
		/// </summary>
		VolumeEncryptionAlgorithm EncryptionAlgorithm { get; set;  }
		/// <summary>
		/// Gets or sets the fixed (safe volume) path of this volume. This is not used to move the volume.
		/// </summary>
		string FixedPath { get; set;  }
		/// <summary>
		/// Gets the unique identifier of this volume.
		/// </summary>
		/// <value>The unique identifier of this  <see cref="IVolume"/>.</value>
		int Id { get; }
		
		/// <summary>
		/// Gets or sets whether files stored on this volume are compressed before they are saved to disk.
		/// </summary>
		/// <value>Whether or not files stored on this volume are compressed.</value>
		bool IsCompressed { get; set; }
		
		/// <summary>
		/// Gets or sets whether data checksumming is enabled for this volume. If this is true, the Obnevio system
		/// will maintain an MD5Checksum of each file and page stored on the volume.
		/// </summary>
		/// <value>Whether or not data checksumming is enabled for this volume.</value>
		bool IsDataChecksummed { get; set; }
		
		#region IsEDocFixed
		/// <summary>
		/// Gets or sets whether the location of electronic files stored on this volume is fixed.
		/// </summary>
		/// <remarks>
		/// If this is <see langword="true"/>, the folder location of the electronic files will not change, even if the
		/// volume is offline and the rest of its files are moved.
		///	</remarks>
		/// <value> <see langword="True"/> if the location of electronic files stored on this volume is fixed; otherwise, <see langword="false"/>.</value>
		#endregion
		bool IsEDocFixed { get; set; }
		
		/// <summary>
		/// Gets whether or not this volume is encrypted.
		/// </summary>
		/// <value> <see langword="True"/> if this volume is encrypted for security; <see langword="false"/>
		/// if it is not.</value>
		bool IsEncrypted { get;  }

		/// <summary>
		/// Gets or sets whether the location of images stored on this volume is fixed.
		/// </summary>
		/// <remarks>
		/// If this is <see langword="true"/>, the folder location of the electronic files will not change, even if the
		/// volume is offline and the rest of its files are moved.
		///	</remarks>
		/// <value> <see langword="True"/> if the location of images stored on this volume is fixed; otherwise, <see langword="false"/>.</value>
		bool IsImageFixed { get; set; }

		/// <summary>
		/// Gets whether or not this volume is locked.
		/// </summary>
		bool IsLocked { get;  }

		/// <summary>
		/// Gets whether or not this volume is mounted.
		/// </summary>
		/// <value> <see langword="True"/> if this volume is currently mounted; otherwise, <see langword="false"/>.</value>
		bool IsMounted { get;  }

		/// <summary>
		/// Gets whether or not this volume is online.
		/// </summary>
		/// <value> <see langword="True"/> if this volume is currently offline; <see langword="false"/> if it is online.</value>
		bool IsOffline { get; set; }

		/// <summary>
		/// Gets or sets whether this volume is read-only.
		/// </summary>
		/// <value> <see langword="True"/> if this volume is read-only; otherwise, <see langword="false"/>.</value>
		bool IsReadOnly { get; set; }
		
		/// <summary>
		/// Gets or sets whether the location of text of electronic documents stored on this volume is fixed.
		/// </summary>
		/// <remarks>
		/// If this is <see langword="true"/>, the folder location of the electronic files will not change, even if the
		/// volume is offline and the rest of its files are moved.
		///	</remarks>
		/// <value> <see langword="True"/> if the location of text of electronic documents stored on this volume is fixed; otherwise, <see langword="false"/></value>
		bool IsTextFixed { get; set; }
		
		/// <summary>
		/// Gets or sets whether files stored on this volume cannot be modified or deleted.
		/// </summary>
		/// <value>
		/// Whether or not files stored on this volume can not be modified or deleted.
		/// </value>
		bool IsWriteOnce { get; set; }

		/// <summary>
		/// Gets the local identifier of this volume. This identifier is the same on all machines hosting a copy of
		/// this volume.
		/// </summary>
		/// <value>The local identifier of this volume.</value>
		string LocalId { get; }
		
		/// <summary>
		/// Gets or sets the maximum size, in megabytes, of each file on this volume. Files larger than this limit will
		/// be split into multiple files so that none of them exceed the maximum size.
		/// </summary>
		/// <value>The maximum size, in megabytes, of each file on this volume.</value>
		long MaximumSize { get; set; }
		
		/// <summary>
		/// Gets or sets the name of this volume, which is unique to the target repository and must not have more than
		/// 20 characters.
		/// </summary>
		/// <value>The name of this volume.</value>
		string Name { get; set;  }

		/// <summary>
		/// Gets or sets the path to the volume used by the web client when the volume is on removable media, such as an optical drive, and the volume is migrated.
		/// </summary>
		string RemovablePath { get; set;  }

		/// <summary>
		/// Gets or sets the base date for calculating the rollover date for this logical volume.
		/// </summary>
		/// <value>The base date for calculating the rollover date for this logical volume.</value>
		DateTime RolloverBaseDate { get; set; }
		
		/// <summary>
		/// Gets or sets the date of the next automatic rollover for this logical volume.
		/// </summary>
		/// <value>The date of the next automatic rollover for this logical volume.</value>
		DateTime RolloverDate { get; set; }
		
		/// <summary>
		/// Gets or sets the rollover period in terms of the period unit for this logical volume.
		/// </summary>
		/// <value>The rollover period in terms of the period unit for this logical volume.</value>
		int RolloverPeriod { get; set; }
		
		/// <summary>
		/// Gets or sets the unit of time for calculating the rollover period for this logical volume. 
		/// </summary>
		/// <value>The unit of time for calculating the rollover period for this logical volume.</value>
		VolumeRolloverUnit RolloverUnit { get; set; }

		/// <summary>
		/// Gets the identifier of the source volume.
		/// </summary>
		int SourceVolumeId { get; }

		/// <summary>
		/// Gets or sets the <see cref="VolumeType"/> of this volume.
		/// </summary>
		VolumeType VolumeType { get; set; }

		/// <summary>
		/// AddPassword reports its outcome as a bool, so a caller that ignores it cannot tell
		/// whether the password was added.
		/// </summary>
		bool AddPassword(string password);

		void ClearPasswords();
 
		/// <summary>
		/// Deletes the physical volume.
		/// </summary>
		void Delete();

		/// <summary>
		/// Deletes the physical volume.
		/// </summary>
		/// <param name="options">Options to pass on to this volume.</param>
		void Delete(VolumeDeleteOptions options);

		/// <summary>
		/// Export returns a LongOperation; as SaveAsync notes, metadata changes must be saved
		/// before asynchronous operations are used.
		/// </summary>
		LongOperation Export(VolumeExportSettings settings);

		/// <summary>
		/// Instance form of IVolumeFactory.GetAccessControl; SetAccessControl writes the result
		/// back.
		/// </summary>
		VolumeSecurity GetAccessControl();

		/// <summary>
		/// Rights as shown in the ACL for one account, which can be given as AccountReference,
		/// IdentityReference or LFIdentityReference.
		/// </summary>
		VolumeRights GetAclDisplayRights(AccountReference lfAcct);

		VolumeRights GetAclDisplayRights(IdentityReference ident);

		VolumeRights GetAclDisplayRights(LFIdentityReference ident);

		/// <summary>
		/// Effective rights with no account argument; the overloads below take an account, but not
		/// an IdentityReference.
		/// </summary>
		VolumeRights GetEffectiveRights();

		VolumeRights GetEffectiveRights(AccountReference lfAcct);

		VolumeRights GetEffectiveRights(LFIdentityReference ident);

		/// <summary>
		/// Has the ISerializable.GetObjectData signature, though the interface does not derive from
		/// ISerializable.
		/// </summary>
		void GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context);

		/// <summary>
		/// Gets a reader that allows you to enumerate this logical volume's physical volumes.
		/// </summary>
		VolumeInfoReader GetPhysicalVolumes();

		/// <summary>
		/// Without Flags this mirrors IVolumeFactory.GetVolumeStatistics(volumeId, session).
		/// </summary>
		VolumeStatistics GetStatistics();

		VolumeStatistics GetStatistics(VolumeStatistics.Flags flags);

		/// <summary>
		/// Takes the same IndexOption as IVolumeFactory.Index; None stops indexing rather than
		/// leaving it unchanged.
		/// </summary>
		void Index(IndexOption indexOpt);

		/// <summary>
		/// Locks this volume for conversion to a different volume type.
		/// </summary>
		void Relock();

		/// <summary>
		/// Rolls over this logical volume.
		/// </summary>
		void Rollover();

		/// <summary>
		/// Saves the changes made to this volume to the database asynchronously.
		/// </summary>
		/// <remarks> This function saves any changes made to this volume's information to the database. Before you can use asynchronous <see cref="LongOperation"/>, you must save the metadata. </remarks>
		LongOperation SaveAsync();

		/// <summary>
		/// Writes a VolumeSecurity, usually one read by GetAccessControl and then edited.
		/// </summary>
		void SetAccessControl(VolumeSecurity volumeSecurity);

		/// <summary>
		/// Unlocks this volume, allowing it to remain online while you convert its volume type.
		/// </summary>
		/// <param name="password">The password needed to unlock this volume.</param>
		void Unlock(string password);

		/// <summary>
		/// Verifies file checksumming for this volume. Files are verified by recomputing their checksums and comparing
		/// them with their stored values.
		/// </summary>
		/// <param name="samplePercent">Percent of files to verify. Valid values are 0 to 100.</param>
		/// <returns>A volume checksum report that represents the results of verifying the volume's checksumming.</returns>
		VolumeChecksumReport VerifyChecksums(int samplePercent);
	}
}
