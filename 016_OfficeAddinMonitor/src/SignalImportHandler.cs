using System.Collections.Generic;

namespace OfficeAddinMonitor
{
    /// <summary>
    /// Handles the "signalImport" request (key "token"): signals the import token, so the import
    /// waiting on it starts sending its files, and returns the import status as it stands then.
    /// </summary>
    class SignalImportHandler : IJsonHandler
    {
        public string Name
        {
            get
            {
                return "signalImport";
            }
        }

        public Dictionary<string, object> Process(Dictionary<string, object> request)
        {
            string token = request["token"] as string;
            OperationSynchronizer.Notify(token);

            Dictionary<string, object> response = DataStore.GetObject(token) as Dictionary<string, object>;

            if (response == null)
            {
                response = new Dictionary<string, object>();
            }

            return response;
        }
    }
}
