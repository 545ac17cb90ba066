/*
 * Callback signature that takes an int value and an object and returns nothing.
 */
namespace CodecCallbacks
{
	internal delegate void StatusCallback(int v, object file);
}
