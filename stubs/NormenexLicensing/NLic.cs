// Stand-in for the NormenexLicensing library: the shared licence store (the .lcx files under
// CommonApplicationData\Normenex\License Manager) and the date of the last blacklist check.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace NormenexLicensing
{
    public class NLic
    {
        private static NLic s_instance;
        private readonly string m_storePath;

        public static NLic Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new NLic(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Normenex\License Manager"));
                return s_instance;
            }
        }

        public LicenseFileSet LicenseFileSet { get; private set; }

        /// <summary>Date of the last successful blacklist check; DateTime.MinValue when never checked.</summary>
        public DateTime BLLastCheckDate { get; set; }

        /// <summary>The stored check date could not be read.</summary>
        public bool Corrupted { get; private set; }

        /// <summary>Whole days since the last successful check with the licence server.</summary>
        public int OfflineDays
        {
            get { return (int)(DateTime.Now.Date - BLLastCheckDate.Date).TotalDays; }
        }

        private string StatePath
        {
            get { return Path.Combine(m_storePath, "blacklist.chk"); }
        }

        private NLic(string storePath)
        {
            m_storePath = storePath;
            LicenseFileSet = new LicenseFileSet();
            BLLastCheckDate = DateTime.MinValue;
            if (Directory.Exists(storePath))
            {
                foreach (string file in Directory.GetFiles(storePath, "*.lcx"))
                {
                    LicFile licFile = new LicFile();
                    if (licFile.LoadLicFile(File.ReadAllText(file), LicFile.LOADTYPE.Store) && licFile.ExtractInfo())
                    {
                        licFile.m_filePath = file;
                        LicenseFileSet.AddLicense(licFile.GetSerial(), licFile);
                    }
                }
            }
            if (File.Exists(StatePath))
            {
                DateTime date;
                if (DateTime.TryParseExact(File.ReadAllText(StatePath).Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    BLLastCheckDate = date;
                else
                    Corrupted = true;
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(m_storePath);
            File.WriteAllText(StatePath, BLLastCheckDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Corrupted = false;
        }
    }

    public class LicenseFileSet
    {
        private readonly Dictionary<string, LicFile> m_licenses = new Dictionary<string, LicFile>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The licence with this serial, or null.</summary>
        public LicFile this[string serial]
        {
            get
            {
                LicFile licFile;
                return serial != null && m_licenses.TryGetValue(serial, out licFile) ? licFile : null;
            }
        }

        public string[] GetSerials()
        {
            return m_licenses.Keys.ToArray();
        }

        /// <summary>Throws when a licence with the serial is already in the set.</summary>
        public void AddLicense(string serial, LicFile licFile)
        {
            m_licenses.Add(serial, licFile);
        }

        public void SetLicense(string serial, LicFile licFile)
        {
            m_licenses[serial] = licFile;
        }

        /// <summary>
        /// Drops the licence from the set, and its file when deleteFile is set. Returns true when it
        /// could not be removed (no such serial, or the file could not be deleted).
        /// </summary>
        public bool Remove(string serial, bool deleteFile)
        {
            LicFile licFile = this[serial];
            if (licFile == null)
                return true;
            m_licenses.Remove(serial);
            if (deleteFile && File.Exists(licFile.m_filePath))
            {
                try
                {
                    File.Delete(licFile.m_filePath);
                }
                catch (Exception)
                {
                    return true;
                }
            }
            return false;
        }

        public void Remove(List<string> serials, bool deleteFile)
        {
            foreach (string serial in serials)
                Remove(serial, deleteFile);
        }

        /// <summary>Serials the licence server has to confirm: activated licences that may call it.</summary>
        public List<string> LicensesToCheck()
        {
            return m_licenses.Where(l => l.Value.IsActivated() && !l.Value.m_product.m_features.Contains("DontCall"))
                             .Select(l => l.Key).ToList();
        }

        public List<KeyValuePair<string, LicFile>> LicensesForProduct(string product, int majorVersion)
        {
            return m_licenses.Where(l => string.Equals(l.Value.m_product.m_name, product, StringComparison.OrdinalIgnoreCase)
                                         && l.Value.m_product.m_majorVersion == majorVersion).ToList();
        }
    }
}
