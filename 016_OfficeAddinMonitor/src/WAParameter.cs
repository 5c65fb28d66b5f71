namespace OfficeAddinMonitor
{
    /// <summary>
    /// The Web Access side of an import request: the import token, the repository and the Web
    /// Access URL (e.g. http://server/WebAccess/) the files go to.
    /// </summary>
    public class WAParameter
    {
        private const string OfficeIntegrationServicePath = "App_Services/OfficeIntegrationService.asmx";

        public string ImportToken { get; set; }

        public string Repository { get; set; }

        public string WAUrl { get; set; }

        public bool ForTestPurpose { get; set; }

        /// <summary>
        /// The OfficeIntegrationService address under WAUrl.
        /// </summary>
        public string GetOPService()
        {
            return WAUrl.EndsWith("/") ? WAUrl + OfficeIntegrationServicePath : WAUrl + "/" + OfficeIntegrationServicePath;
        }
    }
}
