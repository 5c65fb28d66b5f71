/*
 * Runs a document import in the background. StartUpload reads the file list stored under an
 * operation id, publishes a 0% status under the import token, swaps the operation entry for the
 * token and signals it, then starts a worker thread. UploadProc waits for a signal on the import
 * token, sends each file to the web access service in chunks, and reports progress after each
 * step. All progress goes through UpdateStatus, which overwrites the one status dictionary kept
 * under the import token, where callers read it.
 */
using Obnevio.OfficePlugin.Base;
using Obnevio.WebAccess.ClientLib;
using Obnevio.WebAccess.ClientLib.WebAccess;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Threading;

namespace OfficeAddinMonitor
{
    public class UploadDocument
    {
        private WAParameter _importParam;

        private Thread _importThread;

        private string _opid;

        /// <summary>
        /// Name shown in the status while UploadProc waits for its start signal; set from the first
        /// name in StartUpload.
        /// </summary>
        private string _firstFileName;

        /// <summary>
        /// Create an upload for the given operation.
        /// </summary>
        /// <param name="opid">opid</param>
        /// <param name="importParam">importParam</param>
        public UploadDocument(string opid, WAParameter importParam)
        {
            this._importParam = importParam;
            this._opid = opid;
        }

        /// <summary>
        /// Get FileObject.
        /// </summary>
        /// <param name="obj">obj</param>
        /// <returns>FileCollection</returns>
        private FileCollection GetFileObject(Dictionary<string, object> obj)
        {
            FileCollection collection = new FileCollection();

            // A missing dictionary or key yields an empty list, so callers can read Count
            // directly; a value that is present but not an ArrayList becomes null through the as
            // cast.
            if (obj != null)
            {
                object paths;
                if (obj.TryGetValue("files", out paths))
                {
                    collection.Paths = paths as ArrayList;
                }
                else
                {
                    collection.Paths = new ArrayList();
                }

                object names;
                if (obj.TryGetValue("names", out names))
                {
                    collection.Names = names as ArrayList;
                }
                else
                {
                    collection.Names = new ArrayList();
                }
            }
            else
            {
                collection.Paths = new ArrayList();
                collection.Names = new ArrayList();
            }

            return collection;
        }

        /// <summary>
        /// Start Upload.
        /// </summary>
        public void StartUpload()
        {
            FileCollection collection = this.GetFileObject(DataStore.GetObject(this._opid) as Dictionary<string, object>);
            // With no names it returns before any status is written or thread started, so the
            // handler finds nothing stored for this token.
            if (collection.Names.Count == 0)
            {
                return;
            }

            this._firstFileName = collection.Names[0] as string;

            // The 0% status is written before the opid entry is replaced and notified, so whoever
            // is woken already finds a status under the token.
            this.UpdateStatus(this._firstFileName, 0, null, false);

            Dictionary<string, object> obj = new Dictionary<string, object>();
            obj["importtoken"] = this._importParam.ImportToken;
            DataStore.SetObject(this._opid, obj);
            OperationSynchronizer.Notify(this._opid);

            this._importThread = new Thread(this.UploadProc);
            this._importThread.IsBackground = true;
            this._importThread.Priority = ThreadPriority.BelowNormal;
            this._importThread.Start();
        }

        /// <summary>
        /// Perform <b>UploadProc</b>.
        /// </summary>
        public void UploadProc()
        {
            // Waits up to 301 one-second slices, i running from 300 to 0; each missed slice but
            // the last bumps percent by one, capped at 99, so after 40 missed seconds the status
            // shows 40%, and a miss on the last slice ends with a finished time-out status.
            int timeout = 5 * 60;
            int percent = 0;
            for (int i = timeout; i >= 0; i--)
            {
                if (OperationSynchronizer.Wait(this._importParam.ImportToken, 1000))
                {
                    break;
                }

                if (i == 0)
                {
                    this.UpdateStatus("", 100, "time out", true);

                    return;
                }

                percent = Math.Min(percent + 1, 99);
                this.UpdateStatus(this._firstFileName, percent, null, false);
            }

            // Test mode sends nothing: it holds 30 seconds, reports finished and returns without
            // deleting any file.
            if (this._importParam.ForTestPurpose)
            {
                Thread.Sleep(30000);
                this.UpdateStatus("", 100, null, true);
                return;
            }

            // The list is read again here, so it reflects whatever is stored under the opid when
            // the wait ends, not the list StartUpload saw.
            FileCollection collection = this.GetFileObject(DataStore.GetObject(this._opid) as Dictionary<string, object>);

            try
            {
                CommonRepository repo = new CommonRepository();
                repo.Name = this._importParam.Repository;
                repo.WAURL = this._importParam.GetOPService();

                using (WebAccessClientLib webAccessClient = new WebAccessClientLib(repo, false))
                {
                    using (WebAccessService service = new WebAccessService(webAccessClient))
                    {
                        // Names and Paths are paired by index; the loop count comes from Paths.
                        for (int i = 0; i < collection.Paths.Count; i++)
                        {
                            using (Stream stream = LongFile.OpenRead(collection.Paths[i] as string))
                            {
                                byte[] buffer = new byte[bufferSize];
                                int total = 0;
                                // Only the first file starts from the percentage reached while
                                // waiting; later files restart at 0.
                                this.UpdateStatus(collection.Names[i] as string, i == 0 ? percent : 0, null, false);
                                OPFileImportData dataObj = new OPFileImportData
                                {
                                    ImportToken = this._importParam.ImportToken,
                                    FileName = collection.Names[i] as string,
                                    MimeType = "application/msoutlook"
                                };

                                stream.Seek(0, SeekOrigin.Begin);
                                total = 0;
                                while (true)
                                {
                                    // The buffer is reused for every chunk; DataLength tells how
                                    // many leading bytes are valid, and a zero-byte read sends an
                                    // empty array instead.
                                    dataObj.DataLength = stream.Read(buffer, 0, buffer.Length);
                                    if (dataObj.DataLength == 0)
                                    {
                                        dataObj.Data = new Byte[0];
                                    }
                                    else
                                    {
                                        dataObj.Data = buffer;
                                    }

                                    // The flag turns false once the position reaches the length,
                                    // so the last chunk carries it; an empty file is sent as one
                                    // zero-byte call with the flag false.
                                    dataObj.HasMoreData = !(stream.Position == stream.Length);
                                    OPFileImportResult result = service.ImportFile(dataObj);
                                    // The FileToken returned by each call is sent with the next
                                    // chunk of the same file.
                                    dataObj.FileToken = result.FileToken;

                                    if (!dataObj.HasMoreData)
                                    {
                                        break;
                                    }

                                    // Only non-final chunks are counted, so the percentage stays
                                    // below 100 until the file is marked done after the loop.
                                    total += dataObj.DataLength;
                                    this.UpdatePercentage(collection.Names[i] as string, i == 0 ? percent : 0, total, stream.Length);
                                }

                                this.UpdateStatus(collection.Names[i] as string, 100, null, false);
                            }

                            // Each file is deleted as soon as it has been sent.
                            this.SafeDeletePath(collection.Paths[i]);
                        }
                    }
                }

                this.UpdateStatus("", 100, null, true);
            }
            catch (Exception ex)
            {
                // Any exception ends the whole import, storing its message as the error with the
                // finished flag set.
                this.UpdateStatus("", 100, ex.Message, true);
            }
            finally
            {
                // Every path is deleted again, including files never sent; any exception from
                // deleting is swallowed by SafeDeletePath.
                foreach (object file in collection.Paths)
                {
                    this.SafeDeletePath(file);
                }
            }
        }

        private void UpdatePercentage(string fileName, int basePercentage, long total, long length)
        {
            // Scales progress into the range left above the base; adding one to the length avoids
            // dividing by zero on an empty file. Example: base 0, total 131072, length 262144
            // gives 13107200 / 262145 = 49.
            this.UpdateStatus(fileName, basePercentage + Convert.ToInt32((100 - basePercentage) * total / (length + 1L)), null, false);
        }

        private void UpdateStatus(string fileName, int p, string errorMessage, bool complete)
        {
            // A new dictionary replaces the previous status each time; the "error" key appears
            // only for a non-empty message.
            Dictionary<string, object> importStatus = new Dictionary<string, object>();
            importStatus.Add("token", this._importParam.ImportToken);
            importStatus.Add("filename", fileName);
            importStatus.Add("percentage", p);
            importStatus.Add("finished", complete);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                importStatus.Add("error", errorMessage);
            }

            DataStore.SetObject(this._importParam.ImportToken, importStatus);
        }

        private void SafeDeletePath(object file)
        {
            try
            {
                LongFile.Delete(file as string);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chunk size in bytes, 128 KiB.
        /// </summary>
        private const int bufferSize = 131072;
    }
}
