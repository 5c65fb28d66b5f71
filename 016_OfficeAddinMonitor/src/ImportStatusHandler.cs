using System.Collections.Generic;

namespace OfficeAddinMonitor
{
    /// <summary>
    /// Handles the "importStatus" request (key "token"): the status of the import under its token
    /// ("filename", "percentage", "finished" and any "error"), or an empty object for a token that
    /// has none.
    /// </summary>
    class ImportStatusHandler : IJsonHandler
    {
        public string Name
        {
            get
            {
                return "importStatus";
            }
        }

        public Dictionary<string, object> Process(Dictionary<string, object> request)
        {
            Dictionary<string, object> response = DataStore.GetObject(request["token"] as string) as Dictionary<string, object>;

            if (response == null)
            {
                response = new Dictionary<string, object>();
            }

            return response;
        }
    }
}
