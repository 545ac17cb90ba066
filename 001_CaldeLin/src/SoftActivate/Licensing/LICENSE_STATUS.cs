/*
 * License check results. Valid is 0 and InvalidHardwareId is 12; the next two follow on, so
 * Expired is 13 and InvalidActivationKey is 14.
 */
namespace SoftActivate.Licensing {
    internal enum LICENSE_STATUS {
        Valid,
        InvalidHardwareId = 12,
        Expired,
        InvalidActivationKey
    }
}
