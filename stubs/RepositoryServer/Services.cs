// Stand-in for the repository server: the services for the rest of Obnevio.RepositoryAccess' jobs, reached from
// Program.Dispatch by their first path segment after "/+LF/": searches ("search"), long operations
// ("op"), queries ("query"), volumes ("vol", and their checks "volcksum"), the recycle bin
// ("recyclebin"), accounts ("trustee"), user areas ("uarea"), uploads ("uploadfile", "createDoc"),
// the audit log ("auditlog"), stamps ("stamp"), records freezes ("freeze"), locations ("location")
// and the records definitions ("event", "coffcrit", "dispsched", "calcycle"), briefcases
// ("briefcase"), change notifications ("notification"), the repository's description
// ("repositoryinfo"), options ("dboptions"), index configuration ("idxconfig"), security
// levels ("classlevel") and import tokens of the OfficeIntegrationService ("importtoken").
using System.Collections.Generic;
using System.Xml.Linq;

namespace RepositoryServer
{
    public static class Services
    {
        /// <summary>Answers a service of this file; false when the service is not one of them.</summary>
        public static bool Handle(Context c, string service, List<string> rest)
        {
            if (RecordsManagement.IsDefinition(service))
            {
                RecordsManagement.HandleDefinition(c, service, rest);
                return true;
            }
            switch (service)
            {
                case "search":
                    Searching.Handle(c, rest);
                    return true;
                case "vol":
                    Volumes.Handle(c, rest);
                    return true;
                case "volcksum":
                    Volumes.Checksum(c);
                    return true;
                case "query":
                    Queries.Handle(c, rest);
                    return true;
                case "recyclebin":
                    Recycling.Handle(c, rest);
                    return true;
                case "winacct": // the client takes this stand-in's account SIDs for Windows ones
                case "trustee":
                    Trustees.Handle(c, rest);
                    return true;
                case "uarea":
                    UserAreas.Handle(c, rest);
                    return true;
                case "uploadfile":
                    Uploads.Handle(c, rest);
                    return true;
                case "createDoc":
                    Uploads.CreateDocument(c);
                    return true;
                case "auditlog":
                    AuditLog.Handle(c, rest);
                    return true;
                case "stamp":
                    Stamps.Handle(c, rest);
                    return true;
                case "freeze":
                    Freezes.HandleService(c, rest);
                    return true;
                case "location":
                    Locations.Handle(c, rest);
                    return true;
                case "notification":
                    Notifications.Handle(c, rest);
                    return true;
                case "briefcase":
                    Briefcases.Handle(c);
                    return true;
                case "op":
                    Searching.HandleOperation(c, rest);
                    return true;
                case "dboptions":
                    Options.Handle(c);
                    return true;
                case "classlevel":
                    Options.HandleClassificationLevels(c);
                    return true;
                case "idxconfig":
                    Options.HandleIndexConfiguration(c);
                    return true;
                case "importtoken":
                    OfficeIntegrationService.IssueImportToken(c);
                    return true;
                case "repositoryinfo":
                    // XREPORT: the repository's attributes in a report stream.
                    c.Send(200, ReportWriter.Write(new XElement(Ns.Cr + "repository", Ns.Declarations(),
                        new XAttribute("uuid", Program.Store.Data.RepositoryGuid.ToString("D")),
                        new XAttribute("repositorypath", Program.Store.DirectoryPath), new XAttribute("dbmstype", "SQLITE"),
                        new XAttribute("automount", "T"), new XAttribute("catalog-status", 0), new XAttribute("organization", ""))),
                        "application/vnd.obnevio.report");
                    return true;
            }
            return false;
        }
    }
}
