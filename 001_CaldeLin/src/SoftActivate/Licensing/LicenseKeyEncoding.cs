/*
 * Key encodings. None is 0, Base32X is 5, and Base64 follows as 6.
 */
namespace SoftActivate.Licensing {
    internal enum LicenseKeyEncoding {
        None,
        Base32X = 5,
        Base64
    }
}
