namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// The report of the volume checksum process.
    /// </summary>
    public sealed class DocumentChecksumReport
    {
        /// <summary>
        /// Every public property reads from this object; it is set only in the constructor and
        /// never replaced.
        /// </summary>
        private VolumeChecksumReport volcksum;

        /// <summary>
        /// Constructor for the <see cref="DocumentChecksumReport" /> object.
        /// </summary>
        /// <param name="doc">The document for which we are checking for discrepancies.</param>        
        internal DocumentChecksumReport(DocumentInfo doc)
        {
            // Tracing runs first, so a call that later fails in Refresh or SendRequest is still
            // logged.
            MethodTracer.GetMethodTracer().TraceMethod();
            // An Id of zero or below means the document has no server identity yet, so it is
            // refreshed before its Id is used in the query.
            if (doc.Id <= 0)
            {
                // The refreshed Id is not checked again; if it is still zero or negative, that
                // value goes to the server as is.
                doc.Refresh(false);
            }

            // The whole report is fetched once, here, in the constructor; the properties below
            // only read this result and never contact the server again.
            volcksum = new VolumeChecksumReport();
            // The server request is keyed by the "tocid" query parameter, which is set from the
            // document Id.
            HttpUrl url = new HttpUrl("/+LF/volcksum");
            url.InsertQuery("tocid", doc.Id);
            // The request goes out on the document's own session, so it runs under that session's
            // connection and rights.
            volcksum.SendRequest(url, doc.Session);
        }

        /// <summary>
        /// Returns an array of the IDs of attachment files that did not match 
        /// their corresponding checksums stored in the database.
        /// </summary>
        /// <returns>An array of <see cref="AttachmentFileIdentifier" />s.</returns>
        /// <remarks>If no attachment files outside the database were reported as not
        /// matching thier database checksum, 
        /// this property returns an zero-length array.</remarks>
        public AttachmentFileIdentifier[] AttachmentFileMismatches
        {
            get
            {
                // The array returned here comes straight from the inner report, not from a copy
                // made by this class.
                return volcksum.AttachmentFileMismatches;
            }
        }

        /// <summary>
        /// Returns an array of the IDs of attachment files that are missing
        /// checksums in the database but where the actual files were found on 
        /// disk or in storage.
        /// </summary>
        /// <returns>An array of <see cref="AttachmentFileIdentifier" />s.</returns>
        /// <remarks>If no attachment files outside the database were missing 
        /// checksums in the database, this property returns an zero-length array.</remarks>
        public AttachmentFileIdentifier[] AttachmentFilesMissingChecksum
        {
            get
            {
                return volcksum.AttachmentFilesMissingChecksum;
            }
        }

        /// <summary>
        /// Returns an array of the IDs of attachment files that are missing 
        /// both the checksum in the database and the file on disk or in storage.
        /// </summary>
        /// <returns>An array of <see cref="AttachmentFileIdentifier" />s.</returns>
        /// <remarks>If no attachment files outside the database were missing, this 
        /// property returns an zero-length array.</remarks>
        public AttachmentFileIdentifier[] AttachmentFilesMissingData
        {
            get
            {
                return volcksum.AttachmentFilesMissingData;
            }
        }

        /// <summary>
        /// Returns the total number of attachment files that were checked.
        /// </summary>
        public int AttachmentFilesChecked
        {
            get
            {
                // Together with the three attachment arrays, this count lets a caller work out how
                // many attachment files passed.
                return volcksum.AttachmentFilesChecked;
            }
        }

        /// <summary>
        /// Returns an array of the IDs of electronic files that did not match 
        /// their corresponding checksums stored in the database.
        /// </summary>
        /// <returns>An array of <see cref="ElectronicFileIdentifier" />s.</returns>
        /// <remarks>If no electronic documents were reported as not
        /// matching thier corresponding checksum stored in the database, this 
        /// property returns an zero-length array.</remarks>
        public ElectronicFileIdentifier[] ElectronicFileMismatches
        {
            get
            {
                return volcksum.ElectronicFileMismatches;
            }
        }

        /// <summary>
        /// Returns an array of the IDs of electronic files that are missing
        /// checksums in the database, but that do exist on disk or in storage.
        /// </summary>
        /// <returns>An array of <see cref="ElectronicFileIdentifier" />s.</returns>
        /// <remarks>If no electronic documents were reported as missing, this 
        /// property returns an zero-length array.</remarks>
        public ElectronicFileIdentifier[] ElectronicFilesMissingChecksum
        {
            get
            {
                return volcksum.ElectronicFilesMissingChecksum;
            }
        }

        /// <summary>
        /// Returns an array of the IDs of elecrtonic files that do not have
        /// a checksum in the database and are not on disk or in storage.
        /// </summary>
        /// <returns>An array of <see cref="ElectronicFileIdentifier" />s.</returns>
        /// <remarks>If no electronic documents were reported as missing, this 
        /// property returns an zero-length array.</remarks>
        public ElectronicFileIdentifier[] ElectronicFilesMissingData
        {
            get
            {
                return volcksum.ElectronicFilesMissingData;
            }
        }

        /// <summary>
        /// Returns the total number of electronic files that were checked.
        /// </summary>
        public int ElectronicFilesChecked
        {
            get
            {
                // The electronic file count is kept apart from the attachment and image counts;
                // the three are never added together here.
                return volcksum.ElectronicFilesChecked;
            }
        }

        /// <summary>
        /// Returns an array of the IDs of image files that did not match 
        /// their corresponding checksums stored in the database.
        /// </summary>
        /// <returns>An array of <see cref="ImageFileIdentifier" />s.</returns>
        /// <remarks>If no images were reported as not
        /// matching thier corresponding checksum stored in the database, this 
        /// property returns an zero-length array.</remarks>
        public ImageFileIdentifier[] ImageFileMismatches
        {
            get
            {
                return volcksum.ImageFileMismatches;
            }
        }

        /// <summary>
        /// Returns an array of the IDs of image files that are missing
        /// checksums in the database, but that do exist on disk or in storage.
        /// </summary>
        /// <returns>An array of <see cref="ImageFileIdentifier" />s.</returns>
        /// <remarks>If no images were reported as missing, this 
        /// property returns an zero-length array.</remarks>
        public ImageFileIdentifier[] ImageFilesMissingChecksum
        {
            get
            {
                return volcksum.ImageFilesMissingChecksum;
            }
        }

        /// <summary>
        /// Returns an array of the IDs of images that do not have
        /// a checksum in the database and are not on disk or in storage.
        /// </summary>
        /// <returns>An array of <see cref="ImageFileIdentifier" />s.</returns>
        /// <remarks>If no images were reported as missing, this 
        /// property returns an zero-length array.</remarks>
        public ImageFileIdentifier[] ImageFilesMissingData
        {
            get
            {
                return volcksum.ImageFilesMissingData;
            }
        }

        /// <summary>
        /// Returns the total number of images that were checked.
        /// </summary>
        public int ImageFilesChecked
        {
            get
            {
                // The image file count is taken directly from the server response, with no change
                // made on the client.
                return volcksum.ImageFilesChecked;
            }
        }
    }
}
