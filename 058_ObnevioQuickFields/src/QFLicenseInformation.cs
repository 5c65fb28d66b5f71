/*
 * Holds a license's state, file, invalid-license details and grace-period day counts as plain
 * properties, each reading or writing its backing field with no checks.
 */
namespace Obnevio.QuickFields
{
    /// <summary>
    /// Being a struct, a copy is independent, so setting a property on a copy leaves the original
    /// unchanged; a default instance has zero day counts, null strings and the enum's zero value.
    /// </summary>
    public struct QFLicenseInformation
    {
        private int daysIntoGrace;
        private int totalDaysOfGrace;
        private QFLicenseState licenseState;
        private string licenseFile;
        private string invalidLicenseDetails;

        /// <summary>
        /// Any int is accepted, including negatives; nothing ties this value to TotalDaysOfGrace.
        /// </summary>
        public int DaysIntoGrace 
        { 
            get
            { 
                return daysIntoGrace; 
            }
            set
            { 
                daysIntoGrace = value; 
            }
        }

        public int TotalDaysOfGrace
        { 
            get
            { 
                return totalDaysOfGrace; 
            }
            set
            { 
                totalDaysOfGrace = value; 
            }
        }
        public QFLicenseState LicenseState 
        { 
            get
            { 
                return licenseState; 
            }
            set
            { 
                licenseState = value; 
            }
        }
        public string LicenseFile 
        { 
            get
            { 
                return licenseFile; 
            }
            set
            { 
                licenseFile = value;
            }
        }
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public string InvalidLicenseDetails
        { 
            get
            { 
                return invalidLicenseDetails; 
            }
            set
            { 
                invalidLicenseDetails = value; 
            }
        }
    }
}
