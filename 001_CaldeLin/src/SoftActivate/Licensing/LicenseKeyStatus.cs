/*
 * Status codes for license key operations, numbered from 0 (Success) to 10 (UnsupportedVersion).
 * Because Success is 0, it is the default value.
 */
namespace SoftActivate.Licensing {
    internal enum LicenseKeyStatus {
        Success,
        GenericError,
        OutOfMemory,
        FieldNotFound,
        BufferTooSmall,
        InvalidXml,
        InvalidLicenseKey,
        InvalidKeyEncoding,
        InvalidParameter,
        InvalidSignatureSize,
        UnsupportedVersion
    }
}
