/*
 * Declares two internal enumerations with implicit values, one for registry entry kinds and one
 * for entry status.
 */
namespace CaldeLin.Imaging.Basic
{
    #region Enumerations
    internal enum RegistryEntryType
    {
        /// <summary>
        /// Being first, Undefined is zero, so a default-initialized RegistryEntryType reads as
        /// Undefined.
        /// </summary>
        Undefined,
        ImageDecoder,
        ImageEncoder,
        DocumentDecoder,
        DocumentEncoder,
        Context,
    }

    internal enum RegistryEntryStatus
    {
        /// <summary>
        /// Unload is zero, the default value of any uninitialized RegistryEntryStatus.
        /// </summary>
        Unload,
        Disable,
        Enable,
    }
    #endregion
}
