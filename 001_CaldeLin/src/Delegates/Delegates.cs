/*
 * Declares internal delegate types for a no-argument action, hashing and exception handling.
 */
using System;

namespace Delegates
{
    internal delegate void VoidAction();

    internal delegate uint HashFunction(uint[] data, uint dataBits, uint[] hashedData, uint hashBits);

    internal delegate void ExceptionHandler(Exception ex);
}
