/*
 * Kinds of license key field, numbered from 0 (Raw) to 4 (Date16).
 */
namespace SoftActivate.Licensing {
    internal enum LicenseKeyFieldType {
        Raw,
        Integer,
        String,
        Date14,
        Date16
    }
}
