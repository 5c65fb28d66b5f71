using System.Collections.Generic;

namespace OfficeAddinMonitor
{
    /// <summary>
    /// Handles the "queueFiles" request (keys "opid", "files" and "names"): the files are queued
    /// under the operation id for the startImport of that id, and the answer, once that import has
    /// started, carries its "importtoken". The import uploads the files once the token is signalled.
    /// </summary>
    class QueueFilesHandler : IJsonHandler
    {
        public string Name
        {
            get
            {
                return "queueFiles";
            }
        }

        public Dictionary<string, object> Process(Dictionary<string, object> request)
        {
            string opid = request["opid"] as string;
            DataStore.SetObject(opid, request);

            Dictionary<string, object> response = new Dictionary<string, object>();

            // The upload puts the import token under the operation id and signals it; the files go
            // back under the id, where the upload reads them again once its token is signalled.
            // Without a start within the upload's own five minutes the answer holds no token.
            if (OperationSynchronizer.Wait(opid, 5 * 60 * 1000))
            {
                Dictionary<string, object> started = DataStore.GetObject(opid) as Dictionary<string, object>;
                response["importtoken"] = started["importtoken"];
                DataStore.SetObject(opid, request);
            }

            return response;
        }
    }
}
