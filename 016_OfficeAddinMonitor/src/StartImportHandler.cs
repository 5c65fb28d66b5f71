/*
 * Handles the "startImport" request: it builds import parameters from the request, starts a
 * background upload for the given operation id, and returns the status then stored under the
 * import token, or an empty dictionary if none is stored.
 */
using System.Collections.Generic;

namespace OfficeAddinMonitor
{
    class StartImportHandler : IJsonHandler
    {
        public string Name
        {
            get
            {
                return "startImport";
            }
        }

        public Dictionary<string, object> Process(Dictionary<string, object> request)
        {
            string opid = request["opid"] as string;

            WAParameter param = GetWAParameter(request);
            UploadDocument doc = new UploadDocument(opid, param);
            doc.StartUpload();

            Dictionary<string, object> response = DataStore.GetObject(param.ImportToken) as Dictionary<string, object>;

            if (response == null)
            {
                response = new Dictionary<string, object>();
            }

            return response;
        }


        private WAParameter GetWAParameter(Dictionary<string, object> request)
        {
            WAParameter param = new WAParameter();
            // The keys "opid", "token", "repository" and "waurl" must be present or the Dictionary
            // indexer throws KeyNotFoundException; "fortest" is optional and read with
            // Convert.ToBoolean.
            param.ImportToken = request["token"] as string;
            param.Repository = request["repository"] as string;
            param.WAUrl = request["waurl"] as string;

            if (request.ContainsKey("fortest"))
            {
                param.ForTestPurpose = System.Convert.ToBoolean(request["fortest"]);
            }

            return param;
        }
    }
}
