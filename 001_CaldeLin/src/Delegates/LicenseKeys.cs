// Stand-in for the licence-key library that LicenseManager names (key layout, activation and key
// validation). The library is not in the tree and no registry serves it; this stand-in discards the
// settings it is given and refuses every key and activation.
using System;
using SoftActivate.Licensing;

namespace Delegates
{
    /// <summary>
    /// The layout and keys of a licence key.
    /// </summary>
    internal class LicenseKeyConfig
    {
        internal int CharactersPerGroup { get; set; }
        internal int NumberOfGroups { get; set; }
        internal int SignatureSize { get; set; }
        internal int DataSize { get; set; }
        internal LicenseKeyEncoding Encoding { get; set; }
        internal string GroupSeparator { get; set; }

        internal void SetPublicKey(string key)
        {
        }

        internal void SetPrivateKey(string key)
        {
        }

        internal void AddDataField(string name, LicenseKeyFieldType type, int sizeInBits, int offsetInBits)
        {
        }
    }

    /// <summary>
    /// Checks a licence key with its activation; always refuses.
    /// </summary>
    internal class LicenseValidator
    {
        internal LicenseValidator(LicenseKeyConfig config, string licenseKey, object validationData, string hardwareId, string activationKey)
        {
        }

        internal bool IsLicenseValid()
        {
            return false;
        }

        internal LICENSE_STATUS LicenseStatus
        {
            get { return LICENSE_STATUS.InvalidActivationKey; }
        }

        internal DateTime LicenseExpirationDate
        {
            get { return DateTime.MinValue; }
        }
    }

    /// <summary>
    /// Checks a licence key and reads its data fields; always refuses.
    /// </summary>
    internal class KeyValidator
    {
        internal KeyValidator(LicenseKeyConfig config)
        {
        }

        internal void SetKey(string key)
        {
        }

        internal bool IsKeyValid()
        {
            return false;
        }

        internal int QueryIntKeyData(string fieldName)
        {
            return 0;
        }
    }
}
