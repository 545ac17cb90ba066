/*
 * Decides whether a product license is usable, either by a date taken from the assembly's build
 * version or by a signed key read from a file or the registry. The constructor runs only the
 * build-date check, and only when the static flag at the end of the class is false. As initialised
 * that flag is true, so construction does nothing. The key path starts at VerifyAttribute. It
 * picks a .lic text reader or an XML reader by the extension of the static path stored by
 * SetLicenseFilePath or AddLicense, then fills the three instance key fields. It checks them
 * against the key layout from getKeyManagerWithPublicKeys and writes the pass flag and feature
 * bits to static fields shared by every instance.
 */
using System;
using System.Text;
using System.Security.Permissions;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Management;
using System.IO;
using System.Xml;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// Manage the license
    /// </summary>
    public class LicenseManager
    {
        /// <summary>
        /// Common Features the License controls.
        /// </summary>
        private const int COMM = 1;

        /// <summary>
        /// FeatureBit1
        /// </summary>
        private const int FeatureBit1 = 2;

        /// <summary>
        /// FeatureBit2
        /// </summary>
        private const int FeatureBit2 = 4;

        /// <summary>
        /// FeatureBit3
        /// </summary>
        private const int FeatureBit3 = 8;

        /// <summary>
        /// FeatureBit4
        /// </summary>
        private const int FeatureBit4 = 16;

        /// <summary>
        /// FeatureBit5
        /// </summary>
        private const int FeatureBit5 = 32;

        /// <summary>
        /// FeatureBit6
        /// </summary>
        private const int FeatureBit6 = 64;

        /// <summary>
        /// FeatureBit7
        /// </summary>
        private const int FeatureBit7 = 128;

        /// <summary>
        /// FeatureBit8
        /// </summary>
        private const int FeatureBit8 = 256;

        /// <summary>
        /// FeatureBit9
        /// </summary>
        private const int FeatureBit9 = 512;

        /// <summary>
        /// FeatureBit10
        /// </summary>
        private const int FeatureBit10 = 1024;

        /// <summary>
        /// FeatureBit11
        /// </summary>
        private const int FeatureBit11 = 2048;

        /// <summary>
        /// FeatureBit12
        /// </summary>
        private const int FeatureBit12 = 4096;

        /// <summary>
        /// FeatureBit13
        /// </summary>
        private const int FeatureBit13 = 8192;

        /// <summary>
        /// FeatureBit14
        /// </summary>
        private const int FeatureBit14 = 16384;

        /// <summary>
        /// FeatureBit15
        /// </summary>
        private const int FeatureBit15 = 32768;

        /// <summary>
        /// License key
        /// </summary>
        private string strLicenseKey;

        /// <summary>
        /// Activation key
        /// </summary>
        private string strActivationKey;

        /// <summary>
        /// Hardware id
        /// </summary>
        private string strHardwareId;

        /// <summary>
        /// Get the Expiration DateTime
        /// </summary>
        /// <returns></returns>
        private System.DateTime UserValid()
        {
            // The date is read by position from the end of the version string. The fifth-from-last
            // character is the year's last digit, appended to "201", so only years 2010 to 2019
            // can result. The last four characters are month and day, two digits each. A last
            // version component shorter than five digits pulls in a '.' and makes Convert throw,
            // and an out-of-range month or day makes the DateTime constructor throw.
            string strBuildVersion = this.GetType().Assembly.GetName().Version.ToString();
            int iYear = Convert.ToInt32("201" + strBuildVersion.Substring(strBuildVersion.Length - 5, 1));
            int iMonth = Convert.ToInt32(strBuildVersion.Substring(strBuildVersion.Length - 4, 2));
            int iDay = Convert.ToInt32(strBuildVersion.Substring(strBuildVersion.Length - 2, 2));
            DateTime Datetemp = new DateTime(iYear, iMonth, iDay);
            // The license runs for 46 days after the build date. The result has a time of
            // midnight.
            DateTime Datetemp2Due = Datetemp.AddDays(46);
            System.DateTime dt = Datetemp2Due;
            return dt;
        }

        /// <summary>
        /// The Constructor of the Class.
        /// </summary>
        /// <param name="feature">the feature number corresponding to the API feature.</param>
        public LicenseManager(int feature)
        {
            // The flag is initialised to true, so the date check is skipped unless that field is
            // changed.
            if (!strTechSupportRequired)
            {
                try
                {
                    DateTime dtScheduleExpiration = UserValid();
                    // Because the expiry value is at midnight, a difference of zero or more means
                    // the expiry day itself already counts as expired.
                    if ((DateTime.Now - dtScheduleExpiration).TotalDays >= 0)
                    {
                        // This exception is thrown inside the try, so the catch below wraps it.
                        // Its text ends up after the "License unkown exception: " prefix, as do
                        // any parse errors from UserValid.
                        throw new System.Exception("License expired (expiration date: " + dtScheduleExpiration.Month + "/" + dtScheduleExpiration.Day + "/" + dtScheduleExpiration.Year + ")");
                    }
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception("License unkown exception: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Configure your License file locaton.
        /// </summary>
        /// <param name="filePath">License file path.</param>
        internal static void SetLicenseFilePath(string filePath)
        {
            // The extension is compared case-insensitively and the stored path is lowercased. Any
            // other extension clears the path, which later sends VerifyAttribute down the XML
            // route with an empty path. A null argument throws.
            if (!filePath.ToLower().EndsWith(".lic"))
            {
                strRuntimeLicenseFileName = "";
            }
            else
            {
                strRuntimeLicenseFileName = filePath.ToLower();
            }
        }

        /// <summary>
        /// Configure your License file locaton.
        /// </summary>
        /// <param name="filePath"></param>
        public static void AddLicense(string filePath)
        {
            // This writes the same static field as SetLicenseFilePath, so whichever of the two is
            // called last decides the path and the route taken.
            if (!filePath.ToLower().EndsWith(".xml"))
            {
                strRuntimeLicenseFileName = "";
            }
            else
            {
                strRuntimeLicenseFileName = filePath.ToLower();
            }
        }

        /// <summary>
        /// Verify user's License, if failed then throw a new exception.
        /// </summary>
        /// <returns></returns>
        private bool VerifyAttribute()
        {
            // The shared results are reset before loading, so any exception leaves them false and
            // 0 rather than holding an earlier outcome.
            bPass = false;
            iFeature = 0;
            // Only a stored path ending in ".lic" takes the text route. Everything else, including
            // an empty path, takes the XML route with its web-folder fallback.
            if (strRuntimeLicenseFileName.EndsWith(".lic"))
            {
                GetLicenseStringFromLIC();
                // The boolean is true whenever no exception escapes; the actual verdict is left in
                // bPass and iFeature.
                return VerifyAttributeFromKey();
            }
            else
            {
                GetLicenseStringFromConfig();
                return ValidateKeyUsingComponent();
            }
        }

        /// <summary>
        /// Validate Key file and OK button using
        /// </summary>
        /// <returns></returns>
        private bool ValidateKeyUsingComponent()
        {
            Delegates.LicenseKeyConfig manager = getKeyManagerWithPublicKeys();
            // The validator gets the license key, the hardware id and the activation key, with
            // null in the second argument.
            Delegates.LicenseValidator controller = new Delegates.LicenseValidator(manager, strLicenseKey, null, strHardwareId, strActivationKey);
            if (!controller.IsLicenseValid())
            {
                string strErrorReason;
                // Each failing status becomes a readable reason. Statuses not listed, including
                // any others the library reports, fall to "unknown".
                switch (controller.LicenseStatus)
                {
                    case SoftActivate.Licensing.LICENSE_STATUS.InvalidActivationKey:
                        strErrorReason = "invalid activation key";
                        break;
                    case SoftActivate.Licensing.LICENSE_STATUS.InvalidHardwareId:
                        strErrorReason = "invalid hardware id";
                        break;
                    case SoftActivate.Licensing.LICENSE_STATUS.Expired:
                        DateTime dt = controller.LicenseExpirationDate;
                        strErrorReason = "license expired (expiration date: " + dt.Month + "/" + dt.Day + "/" + dt.Year + ")";
                        break;
                    default:
                        strErrorReason = "unknown";
                        break;
                }
                // Any activation failure ends verification here with an exception, unlike
                // VerifyAttributeFromKey.
                throw new System.Exception("Activation validation failed. Reason: " + strErrorReason);
            }
            else
            {
                // Once activation passes, the key is checked again on its own. Its signature
                // result goes to bPass and its EnabledFeatures field to iFeature.
                Delegates.KeyValidator keyController = new Delegates.KeyValidator(manager);
                keyController.SetKey(strLicenseKey);
                bPass = keyController.IsKeyValid();
                // EnabledFeatures is 16 bits wide in the key layout, matching the constants COMM
                // (1) through FeatureBit15 (32768), one bit each.
                iFeature = keyController.QueryIntKeyData("EnabledFeatures");
                return true;
            }
        }

        /// <summary>
        /// Validate Key file
        /// </summary>
        /// <returns></returns>
        private bool VerifyAttributeFromKey()
        {
            Delegates.LicenseKeyConfig manager = getKeyManagerWithPublicKeys();
            Delegates.LicenseValidator controller = new Delegates.LicenseValidator(manager, strLicenseKey, null, strHardwareId, strActivationKey);
            // Here only an Expired status throws. Any other failed status falls through, leaving
            // the outcome to IsKeyValid below.
            if (!controller.IsLicenseValid())
            {
                SoftActivate.Licensing.LICENSE_STATUS status = controller.LicenseStatus;
                if (status == SoftActivate.Licensing.LICENSE_STATUS.Expired)
                {
                    DateTime dt = controller.LicenseExpirationDate;
                    string strErrorReason = "license expired (expiration date: " + dt.Month + "/" + dt.Day + "/" + dt.Year + ")";
                    throw new System.Exception("Activation validation failed. Reason: " + strErrorReason);
                }
            }
            Delegates.KeyValidator keyController = new Delegates.KeyValidator(manager);
            keyController.SetKey(strLicenseKey);
            bPass = keyController.IsKeyValid();
            iFeature = keyController.QueryIntKeyData("EnabledFeatures");
            return true;
        }

        /// <summary>
        /// Set Licensing key to verify
        /// </summary>
        /// <returns></returns>
        private Delegates.LicenseKeyConfig getKeyManagerWithPublicKeys()
        {
            // The key text is 6 groups of 5 characters joined by "-", so 30 key characters plus 5
            // separators make 35.
            Delegates.LicenseKeyConfig manager = new Delegates.LicenseKeyConfig();
            manager.CharactersPerGroup = 5;
            manager.NumberOfGroups = 6;
            manager.Encoding = SoftActivate.Licensing.LicenseKeyEncoding.Base32X;
            manager.GroupSeparator = "-";
            // Signature and data sizes must agree with the key generator's settings. At 5 bits per
            // Base32 character, 30 characters give 150 bits, which is 112 signature bits plus 38
            // data bits.
            manager.SignatureSize = 112;
            manager.SetPublicKey("HEDKezNpybYD0B0=");
            manager.SetPrivateKey("PRIVATE_KEY_PLACEHOLDER");
            manager.DataSize = 38;
            // The fields fill the 38 data bits without gaps. ProductId takes bits 0 to 7,
            // EnabledFeatures bits 8 to 23, and ExpirationDate 14 bits from 24, so 8+16+14 = 38.
            manager.AddDataField("ProductId", SoftActivate.Licensing.LicenseKeyFieldType.Integer, 8, 0);
            manager.AddDataField("EnabledFeatures", SoftActivate.Licensing.LicenseKeyFieldType.Integer, 16, 8);
            manager.AddDataField("ExpirationDate", SoftActivate.Licensing.LicenseKeyFieldType.Date14, 14, 24);
            return manager;
        }

        /// <summary>
        /// Read the info from the runtime lic file
        /// </summary>
        private void GetLicenseStringFromLIC()
        {
            string licenseFileName = strRuntimeLicenseFileName;
            // A false result, meaning a missing file or missing entries, becomes "Can not find". A
            // read error thrown inside LoadFromLIC passes through with its "not valid" message.
            if (LoadFromLIC(licenseFileName))
            {
                return;
            }
            throw new System.Exception("Can not find your License file.");
        }

        /// <summary>
        /// Read the info from the runtime lic file
        /// </summary>
        /// <param name="licenseFileName">string</param>
        /// <returns>return true if the file is existed, otherwise return false.</returns>
        private bool LoadFromLIC(string licenseFileName)
        {
            try
            {
                // The fields are cleared first so values from an earlier load cannot satisfy the
                // completeness check below.
                strLicenseKey = null;
                strActivationKey = null;
                strHardwareId = null;

                if (licenseFileName == null || licenseFileName.Length == 0)
                {
                    return false;
                }
                if (!File.Exists(licenseFileName))
                {
                    return false;
                }

                //Load the Licensing file.
                StreamReader srLicense = new StreamReader(licenseFileName);
                // Each line is trimmed and matched by a case-sensitive prefix. If a tag appears
                // more than once, the later line wins.
                string strLine = srLicense.ReadLine();
                while (strLine != null)
                {
                    strLine = strLine.Trim();
                    if (strLine.StartsWith("LicenseKey:"))
                    {
                        // The split is at the first colon, the tag's own, so any colons inside the
                        // value are kept. For example, "HardwareId: A:B" yields "A:B".
                        int iEndTag = strLine.IndexOf(":");
                        strLicenseKey = strLine.Substring(iEndTag + 1).Trim();
                    }
                    if (strLine.StartsWith("ActivationKey:"))
                    {
                        int iEndTag = strLine.IndexOf(":");
                        strActivationKey = strLine.Substring(iEndTag + 1).Trim();
                    }
                    if (strLine.StartsWith("HardwareId:"))
                    {
                        int iEndTag = strLine.IndexOf(":");
                        strHardwareId = strLine.Substring(iEndTag + 1).Trim();
                    }
                    strLine = srLicense.ReadLine();
                }
            }
            catch (System.Exception)
            {
                strLicenseKey = null;
                strActivationKey = null;
                strHardwareId = null;
                throw new System.Exception("Your License file is not valid.");
            }

            // All three entries must be present; an empty value still counts as present.
            if ((strLicenseKey == null) || (strActivationKey == null) || (strHardwareId == null))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read the info from the configured xml license file
        /// </summary>
        private void GetLicenseStringFromConfig()
        {
            //1st attempt to load the license file from the configured path
            string licenseFileName = strRuntimeLicenseFileName;

            // The configured path is tried first. An empty or missing file returns false and falls
            // through to the web bin folder.
            if (LoadLicenseFile(licenseFileName))
            {
                return;
            }
            //2nd attempt to load the license file from the web application's bin folder
            try
            {
                // Outside a web request HttpContext.Current is null. The resulting exception is
                // swallowed by the empty catch, so control reaches the "Can not find" throw below.
                string licenseLocationRoot = HttpContext.Current.Request.PhysicalApplicationPath.Replace("\\", "/");
                if (!(licenseLocationRoot.EndsWith("/")))
                {
                    licenseLocationRoot += "/";
                }
                // The fallback file name is fixed and looked up in the application's bin folder.
                licenseFileName = licenseLocationRoot + "bin/CaldeLin.License.xml";
                if (LoadLicenseFile(licenseFileName))
                {
                    return;
                }
            }
            catch
            {
            }
            // This is reached only when neither location produced all three values. XML parse
            // errors still escape earlier as "not valid".
            throw new System.Exception("Can not find your License file.");
        }

        /// <summary>
        /// Load license from an xml file. If fail, return false.
        /// </summary>
        /// <param name="licenseFileName"></param>
        /// <returns>return true if the file is existed, otherwise return false.</returns>
        private bool LoadLicenseFile(string licenseFileName)
        {
            try
            {
                strLicenseKey = null;
                strActivationKey = null;
                strHardwareId = null;

                if (licenseFileName == null || licenseFileName.Length == 0)
                    return false;

                if (!File.Exists(licenseFileName))
                    return false;

                XmlTextReader xmlr = new XmlTextReader(licenseFileName);
                // With no resolver, external resources referenced by the document are not fetched
                // while reading.
                xmlr.XmlResolver = null;

                // Every node is visited, and matching is on the exact, case-sensitive node name.
                // ReadString takes the element's text content, and a repeated element overwrites
                // the earlier value.
                while (xmlr.Read())
                {
                    if (xmlr.Name.Equals("LicenseKey"))
                    {
                        strLicenseKey = xmlr.ReadString();
                    }
                    if (xmlr.Name.Equals("ActivationKey"))
                    {
                        strActivationKey = xmlr.ReadString();
                    }
                    if (xmlr.Name.Equals("HardwareId"))
                    {
                        strHardwareId = xmlr.ReadString();
                    }
                }
            }
            catch
            {
                strLicenseKey = null;
                strActivationKey = null;
                strHardwareId = null;
                throw new System.Exception("Your License file is not valid.");
            }

            // A file missing any of the three elements returns false, which the caller reports as
            // "Can not find".
            if ((strLicenseKey == null) || (strActivationKey == null) || (strHardwareId == null))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Load license info from Register.
        /// </summary>
        private void GetLicenseStringFromReg()
        {
            //Load key from the Registry
            if (RetrieveFromReg())
            {
                // Registry values are used only when all three are present; otherwise "Can not
                // find your License." is thrown.
                return;
            }
            throw new System.Exception("Can not find your License.");
        }

        /// <summary>
        /// Load license info from Register. If fail, return false.
        /// </summary>
        /// <returns></returns>
        private bool RetrieveFromReg()
        {
            try
            {
                // All three values come from the same HKEY_LOCAL_MACHINE subkey. If the subkey is
                // absent, OpenSubKey yields null and the call fails, so the catch reports "not
                // valid" rather than returning false.
                strLicenseKey = GetRegData("SOFTWARE\\CaldeLin", "LicenseKey");
                strActivationKey = GetRegData("SOFTWARE\\CaldeLin", "ActivationKey");
                strHardwareId = GetRegData("SOFTWARE\\CaldeLin", "HardwareId");
            }
            catch (System.Exception)
            {
                strLicenseKey = null;
                strActivationKey = null;
                strHardwareId = null;
                throw new System.Exception("Your License is not valid.");
            }

            // A subkey that exists but lacks a value gives null here, which returns false rather
            // than throwing.
            if ((strLicenseKey == null) || (strActivationKey == null) || (strHardwareId == null))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The attribute restricts the method's registry permission to reading the CaldeLin subkey
        /// under HKEY_LOCAL_MACHINE.
        /// </summary>
        [RegistryPermission(SecurityAction.PermitOnly, Read = "HKEY_LOCAL_MACHINE\\SOFTWARE\\CaldeLin")]
        private static string GetRegData(string key, string value)
        {
            // A value that is not a string makes the cast throw, which RetrieveFromReg turns into
            // "not valid".
            return (string)Registry.LocalMachine.OpenSubKey(key).GetValue(value);
        }

        /// <summary>
        /// Default license file name
        /// </summary>
        private static string strLicenseConfigFile = "CaldeLinLicense.txt";

        /// <summary>
        /// Runtime license file name
        /// </summary>
        private static string strRumtimeLicenseFile = strLicenseConfigFile;

        /// <summary>
        /// Configured license file path
        /// </summary>
        private static string strRuntimeLicenseFileName = "";

        /// <summary>
        /// license verify result
        /// </summary>
        private static bool bPass = false;

        /// <summary>
        /// license feature
        /// </summary>
        private static int iFeature = 0;

        /// <summary>
        /// When this flag is false, every constructor call runs the build-date expiry check. As set
        /// it is true, so that check is skipped.
        /// </summary>
        private static bool strTechSupportRequired = true;
    }
}
