/*
 * Converts System.Drawing bitmaps into the program's RasterImage form by pairing a copy of the
 * locked pixel bytes with a PixelDescriptor, a Resolution and, for indexed formats, a PaletteData.
 * ConvertBitmap picks a converter from the bitmap's PixelFormat. Each converter checks the format
 * again, builds its descriptor through CreateDescriptor, reads DPI through GetResolution and
 * copies rows with CopyPixelData. For most multi-byte formats it then reorders bytes in place
 * before wrapping everything in a RasterImage. ImageBuffer, PixelDescriptor and Resolution are
 * small mutable holders with Clone methods, and Resolution rescales its stored values between
 * Inch, CM and Meter units.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using BitmapConversion;
using Logging;
namespace  BitmapConversion{
 
/// <summary>
/// Static helpers only; the class keeps no state, so its methods can be called in any order.
/// </summary>
internal class BitmapConverter{
/// <summary>
/// Maps an ImageMode to its total bits per pixel and per-component bit widths, then stamps the
/// requested byte order on the result. Example: RGB565 gives 16 bits split 5,6,5, and the
/// PixelDescriptor constructor checks that 5+6+5 = 16 fits in 16.
/// </summary>
internal static  PixelDescriptor CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode mode, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder byteOrder){
PixelDescriptor descriptor ;
PixelDescriptor result ;

// A mode not listed in the switch leaves descriptor null, so setting ByteOrder after the switch
// throws. That exception, like an ArgumentException from the PixelDescriptor constructor, is
// caught below and rethrown as a plain Exception whose message starts with "Invalid Pixel Format:
// ".
try {
descriptor= null ;
 switch (mode){
case CaldeLin.Imaging.Raster.Core.ImageMode.Indexed1bpp :
descriptor = new PixelDescriptor(mode, 1, new int[]{ 1}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.Indexed4bpp :
descriptor = new PixelDescriptor(mode, 4, new int[]{ 4}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.Indexed8bpp :
descriptor = new PixelDescriptor(mode, 8, new int[]{ 8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.GrayScale8bpp :
descriptor = new PixelDescriptor(mode, 8, new int[]{ 8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.GrayScale16bpp :
descriptor = new PixelDescriptor(mode, 16, new int[]{ 16}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB555 :
// Some 16-bit layouts list fewer bits than the pixel holds, e.g. 5+5+5 = 15 of 16; the constructor
// only requires that the sum not exceed BitsPerPixel.
descriptor = new PixelDescriptor(mode, 16, new int[]{ 5,5,5}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB565 :
descriptor = new PixelDescriptor(mode, 16, new int[]{ 5,6,5}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.BGR565 :
descriptor = new PixelDescriptor(mode, 16, new int[]{ 5,6,5}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB888 :
descriptor = new PixelDescriptor(mode, 24, new int[]{ 8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.BGR888 :
descriptor = new PixelDescriptor(mode, 24, new int[]{ 8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB0888 :
// The unused byte counts as a fourth 8-bit component, which matches the four components
// GetComponentCount returns for RGB0888.
descriptor = new PixelDescriptor(mode, 32, new int[]{ 8,8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB48bpp :
descriptor = new PixelDescriptor(mode, 48, new int[]{ 16,16,16}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB8888 :
descriptor = new PixelDescriptor(mode, 32, new int[]{ 8,8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.BGRA8888 :
descriptor = new PixelDescriptor(mode, 32, new int[]{ 8,8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.RGBA8888 :
descriptor = new PixelDescriptor(mode, 32, new int[]{ 8,8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.ABGR8888 :
descriptor = new PixelDescriptor(mode, 32, new int[]{ 8,8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.XRGB8888 :
descriptor = new PixelDescriptor(mode, 32, new int[]{ 8,8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.XBGR8888 :
descriptor = new PixelDescriptor(mode, 32, new int[]{ 8,8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.PARGB8888 :
descriptor = new PixelDescriptor(mode, 32, new int[]{ 8,8,8,8}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB64bpp :
descriptor = new PixelDescriptor(mode, 64, new int[]{ 16,16,16,16}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.PARGB64bpp :
descriptor = new PixelDescriptor(mode, 64, new int[]{ 16,16,16,16}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB1555 :
descriptor = new PixelDescriptor(mode, 16, new int[]{ 1,5,5,5}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB4444 :
descriptor = new PixelDescriptor(mode, 16, new int[]{ 4,4,4,4}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.ABGR2101010 :
descriptor = new PixelDescriptor(mode, 32, new int[]{ 2,10,10,10}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB2101010 :
descriptor = new PixelDescriptor(mode, 32, new int[]{ 2,10,10,10}); 
break ;
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB332 :
descriptor = new PixelDescriptor(mode, 8, new int[]{ 3,3,2}); 
break ;
  }descriptor.ByteOrder = byteOrder;
result = descriptor;
}
catch (System.Exception ex  ){
// Only the message text of the caught exception is carried into the new one.
throw new System.Exception("Invalid Pixel Format: " + ex.Message);
}

return result;
}
    /// <summary>
    /// Builds a 256-entry RGB888 palette where entry i holds (i, i, i), a gray ramp from black to
    /// white. Values is flat: component c of entry i sits at index i * 3 + c, so entry 5 fills
    /// Values[15..17] with 5.
    /// </summary>
    internal static PaletteData CreateDefaultPalette(){

PaletteData palette = new PaletteData();
palette.ColorMode = CaldeLin.Imaging.Raster.Core.ImageMode.RGB888;
palette.NumberOfColors = 256;
palette.NumberOfComponents = 3;
palette.Values = new int[palette.NumberOfColors * palette.NumberOfComponents];
for (int index = 0; index < palette.NumberOfColors; index++){
palette.Values[index * palette.NumberOfComponents + 0] = index;
palette.Values[index * palette.NumberOfComponents + 1] = index;
palette.Values[index * palette.NumberOfComponents + 2] = index;
}
return palette;
}
/// <summary>
/// Leaves the entries as the PaletteData constructor sets them; ConvertIndexed shows the pattern of
/// filling them afterwards with SetComponent.
/// </summary>
internal  static  PaletteData CreatePalette(CaldeLin.Imaging.Raster.Core.ImageMode mode, int numberOfColors){
return new PaletteData(mode, numberOfColors) ;
}
/// <summary>
/// Allocates a buffer for height rows of the given width. With alignRows, each row is rounded up to
/// a multiple of 4 bytes, as GDI+ strides are; otherwise it is rounded up to whole bytes. Example:
/// width 3 at 24 bpp is 72 bits, giving 12 bytes aligned or 9 packed; width 5 at 1 bpp gives 4
/// bytes aligned or 1 packed.
/// </summary>
internal static ImageBuffer CreateBuffer(uint width, uint height, PixelDescriptor descriptor, bool alignRows){
// uint times int is evaluated as long in C#, so the bit count itself does not wrap for large
// widths.
long rowBits = width * descriptor.BitsPerPixel;
uint stride = alignRows ? (uint)((rowBits + 31) / 32 * 4) : (uint)((rowBits + 7) / 8);
return new ImageBuffer(stride * height);
}
    /// <summary>
    /// Dispatches on the bitmap's PixelFormat to the matching converter. Any other format returns
    /// null instead of throwing, so callers must check the result.
    /// </summary>
    internal static RasterImage ConvertBitmap(System.Drawing.Bitmap bitmap){

System.Drawing.Imaging.PixelFormat format = bitmap.PixelFormat;
 switch (format){
// All three indexed depths share one converter, which picks the descriptor and copies the palette.
case System.Drawing.Imaging.PixelFormat.Format1bppIndexed :
case System.Drawing.Imaging.PixelFormat.Format4bppIndexed :
case System.Drawing.Imaging.PixelFormat.Format8bppIndexed :
return ConvertIndexed(bitmap);
case System.Drawing.Imaging.PixelFormat.Format16bppRgb555 :
return ConvertRgb555(bitmap);
case System.Drawing.Imaging.PixelFormat.Format16bppRgb565 :
return ConvertRgb565(bitmap);
case System.Drawing.Imaging.PixelFormat.Format24bppRgb :
return ConvertBgr24(bitmap);
case System.Drawing.Imaging.PixelFormat.Format32bppRgb :
return ConvertRgb32(bitmap);
case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale :
return ConvertGray16(bitmap);
case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555 :
return ConvertArgb1555(bitmap);
case System.Drawing.Imaging.PixelFormat.Format32bppArgb :
return ConvertArgb32(bitmap);
case System.Drawing.Imaging.PixelFormat.Format32bppPArgb :
return ConvertPArgb32(bitmap);
case System.Drawing.Imaging.PixelFormat.Format48bppRgb :
return ConvertRgb48(bitmap);
case System.Drawing.Imaging.PixelFormat.Format64bppArgb :
return ConvertArgb64(bitmap);
case System.Drawing.Imaging.PixelFormat.Format64bppPArgb :
return ConvertPArgb64(bitmap);
}
 
return null ;
}
/// <summary>
/// System.Drawing reports resolution in dots per inch, and the two-float Resolution constructor
/// sets the unit to Inch, so the values are stored unchanged.
/// </summary>
private static Resolution GetResolution(System.Drawing.Bitmap bitmap){
Resolution resolution = new Resolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
return resolution;
}
/// <summary>
/// Locks the whole bitmap read-only in its own pixel format and copies Stride * Height bytes into a
/// managed array. Each row therefore keeps the padding GDI+ adds to reach a multiple of 4 bytes: a
/// 3-pixel 24 bpp row has 9 data bytes in a 12-byte stride.
/// </summary>
private static ImageBuffer CopyPixelData(System.Drawing.Bitmap bitmap){
ImageBuffer buffer = new ImageBuffer();
System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
// The size comes from the locked stride, not from width, so row padding is part of the buffer, and
// the flat swap loops below walk over it too.
buffer.Values = new byte[data.Stride * bitmap.Height];
System.IntPtr scan0 = data.Scan0;
System.Runtime.InteropServices.Marshal.Copy(scan0, buffer.Values, 0, buffer.Values.Length);
bitmap.UnlockBits(data);
return buffer;
}
/// <summary>
/// Copies the indexed pixel bytes unchanged and rebuilds the bitmap palette as RGB888 entries;
/// pixel values stay indices into that palette.
/// </summary>
private static RasterImage ConvertIndexed(System.Drawing.Bitmap bitmap){
// Repeats the format check so that a direct call with the wrong format fails with a message naming
// the actual format.
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format1bppIndexed && bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format4bppIndexed && bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format8bppIndexed){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = null ;
// Each indexed depth is described as a single component as wide as the pixel, with little-endian
// byte order.
switch (bitmap.PixelFormat){
case System.Drawing.Imaging.PixelFormat.Format1bppIndexed :
descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.Indexed1bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian); 
break ;
case System.Drawing.Imaging.PixelFormat.Format4bppIndexed :
descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.Indexed4bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian); 
break ;
case System.Drawing.Imaging.PixelFormat.Format8bppIndexed :
descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.Indexed8bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian); 
break ;
}System.Drawing.Imaging.ColorPalette colorPalette = bitmap.Palette;
// The palette gets exactly as many entries as the bitmap's palette has. Only R, G and B are
// copied, so each entry's alpha is dropped.
PaletteData palette = new PaletteData(CaldeLin.Imaging.Raster.Core.ImageMode.RGB888, colorPalette.Entries.Length);
int index ;
for (index = 0; index < colorPalette.Entries.Length; index++){
palette.SetComponent(index, 0, colorPalette.Entries[index].R);
palette.SetComponent(index, 1, colorPalette.Entries[index].G);
palette.SetComponent(index, 2, colorPalette.Entries[index].B);
}
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
return new RasterImage(width, height, descriptor, resolution, true, false, palette, buffer);
}
 /// <summary>
 /// GDI+ stores each Format24bppRgb pixel as blue, green, red in memory, which is the order the
 /// BGR888 mode names, so no swap loop follows.
 /// </summary>
 private static RasterImage ConvertBgr24(System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.BGR888, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
/// <summary>
/// GDI+ stores Format32bppRgb as blue, green, red and an unused byte per pixel.
/// </summary>
private static RasterImage ConvertRgb32(System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.RGB0888, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
// Reverses each 4-byte group: bytes 0 and 3 trade places, then 1 and 2, so B,G,R,X in memory
// becomes X,R,G,B. A 32 bpp row is already a multiple of 4 bytes, so there is no padding and the
// groups stay on pixel boundaries across rows.
for (int i = 0; i < buffer.Values.Length; i += 4){
byte temp = buffer.Values[i];
buffer.Values[i] = buffer.Values[i + 3];
buffer.Values[i + 3] = temp;
temp = buffer.Values[i + 2];
buffer.Values[i + 2] = buffer.Values[i + 1];
buffer.Values[i + 1] = temp;
}
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
 /// <summary>
 /// GDI+ holds Format32bppArgb as blue, green, red, alpha in memory, which is the order BGRA8888
 /// names, so the bytes are copied unchanged.
 /// </summary>
 private static RasterImage ConvertArgb32 (System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.BGRA8888, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
private static RasterImage ConvertGray16(System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppGrayScale){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.GrayScale16bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
// Swaps the two bytes of every 16-bit value, e.g. 0x34,0x12 becomes 0x12,0x34. The loop also
// covers row padding, but a 16 bpp stride is a multiple of 4, so stepping by 2 never splits a
// value.
for (int i = 0; i < buffer.Values.Length; i += 2){
byte temp = buffer.Values[i];
buffer.Values[i] = buffer.Values[i + 1];
buffer.Values[i + 1] = temp;
}
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
private static RasterImage ConvertRgb555(System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb555){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.RGB555, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
// This is the same pairwise swap as the grayscale converter. Each 16-bit pixel packs all three
// 5-bit fields, so the swap moves the whole pixel's bytes rather than separate components.
for (int i = 0; i < buffer.Values.Length; i += 2){
byte temp = buffer.Values[i];
buffer.Values[i] = buffer.Values[i + 1];
buffer.Values[i + 1] = temp;
}
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
private static RasterImage ConvertRgb565(System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb565){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.RGB565, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
// Same pairwise swap; the descriptor records 5, 6 and 5 bits for the three fields packed in each
// 16-bit value.
for (int i = 0; i < buffer.Values.Length; i += 2){
byte temp = buffer.Values[i];
buffer.Values[i] = buffer.Values[i + 1];
buffer.Values[i + 1] = temp;
}
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
private static RasterImage ConvertArgb1555(System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppArgb1555){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.ARGB1555, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
// Same pairwise swap; per the descriptor, the 16 bits hold a 1-bit field followed by three 5-bit
// fields.
for (int i = 0; i < buffer.Values.Length; i += 2){
byte temp = buffer.Values[i];
buffer.Values[i] = buffer.Values[i + 1];
buffer.Values[i + 1] = temp;
}
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
    /// <summary>
    /// Pixels here hold three 16-bit components in 6 bytes.
    /// </summary>
    private static RasterImage ConvertRgb48(System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format48bppRgb){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.RGB48bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
// CopyPixelData does not return the stride, so it is recovered from the copied length. Rows are
// walked one at a time because 6-byte pixels do not tile a 4-byte-aligned stride, and a flat loop
// would drift into the row padding.
int stride = (int)(buffer.Length / height);
for (int row = 0; row < height; row++){
int rowStart = row * stride;
for (int pixel = 0; pixel < width; pixel++){
for (int component = 0; component < 3; component++){
byte temp = buffer.Values[rowStart + pixel * 6 + component];
buffer.Values[rowStart + pixel * 6 + component] = buffer.Values[rowStart + pixel * 6 + 5 - component];
buffer.Values[rowStart + pixel * 6 + 5 - component] = temp;
}
}
}
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
private static RasterImage ConvertArgb64(System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format64bppArgb){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.ARGB64bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
// Reverses every 8-byte pixel by swapping byte j with 7 - j for j = 0..3, so both the four 16-bit
// components and the bytes within each change order. A 64 bpp row is always a multiple of 8 bytes,
// so the flat loop stays on pixel boundaries without padding.
for (int i = 0; i < buffer.Values.Length; i += 8){
for (int j = 0; j < 4; j++){
byte temp = buffer.Values[i + j];
buffer.Values[i + j] = buffer.Values[i + 7 - j];
buffer.Values[i + 7 - j] = temp;
}
}
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
/// <summary>
/// Premultiplied 32-bit pixels get the same 4-byte reversal as ConvertRgb32.
/// </summary>
private static RasterImage ConvertPArgb32(System.Drawing.Bitmap bitmap){
if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppPArgb){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.PARGB8888, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
// Example: B,G,R,A in memory becomes A,R,G,B.
for (int i = 0; i < buffer.Values.Length; i += 4){
byte temp = buffer.Values[i];
buffer.Values[i] = buffer.Values[i + 3];
buffer.Values[i + 3] = temp;
temp = buffer.Values[i + 2];
buffer.Values[i + 2] = buffer.Values[i + 1];
buffer.Values[i + 1] = temp;
}
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
    /// <summary>
    /// The premultiplied 64-bit variant uses the same 8-byte reversal as ConvertArgb64.
    /// </summary>
    private static RasterImage ConvertPArgb64(System.Drawing.Bitmap bitmap){

if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format64bppPArgb){
throw new System.Exception("Unexpected pixel format for the input Bitmap: " + bitmap.PixelFormat.ToString());
}
uint width = (uint)bitmap.Width;
uint height = (uint)bitmap.Height;
PixelDescriptor descriptor = CreateDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode.PARGB64bpp, CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian);
Resolution resolution = GetResolution(bitmap);
ImageBuffer buffer = CopyPixelData(bitmap);
for (int i = 0; i < buffer.Values.Length; i += 8){
for (int j = 0; j < 4; j++){
byte temp = buffer.Values[i + j];
buffer.Values[i + j] = buffer.Values[i + 7 - j];
buffer.Values[i + 7 - j] = temp;
}
}
return new RasterImage(width, height, descriptor, resolution, true, false, null, buffer);
}
 } 
/// <summary>
/// Holds raw pixel bytes in one array; the default constructor starts with an empty array rather
/// than null.
/// </summary>
internal class ImageBuffer{
private byte []values ;
 internal ImageBuffer(){    values = new byte[0];
}
internal ImageBuffer(uint size){values = new byte[size];
}
 /// <summary>
 /// Values can be set to null from outside, and in that case Length reports 0 instead of throwing.
 /// </summary>
 internal uint Length{    get{      if (values != null){ return (uint)values.Length;} return 0;}
}
/// <summary>
/// Deep copy: the clone gets its own array, so writes to one buffer never reach the other. A null
/// or empty source yields a clone with an empty array.
/// </summary>
internal ImageBuffer Clone(){ImageBuffer copy = new ImageBuffer();
if (values != null && values.Length > 0){copy.values = new byte[values.Length];
System.Array.Copy(values, 0, copy.values, 0, copy.values.Length);
}
return copy;
}
 /// <summary>
 /// Returns the live array, not a copy; the converters above rely on this to swap bytes in place
 /// through buffer.Values.
 /// </summary>
 internal byte[] Values{    get{        return values;
}    set{        values = value;}
}
}
/// <summary>
/// Describes a pixel layout: total bits, image mode, bit width of each component and byte order.
/// </summary>
internal class PixelDescriptor{
private int bitsPerPixel ;
private CaldeLin.Imaging.Raster.Core.ImageMode colorMode ;
private int numberOfComponent ;
private int[] bitsPerComponent ;
 private CaldeLin.Imaging.Raster.Inner.Core.ByteOrder byteOrder ;
 /// <summary>
 /// Leaves an empty descriptor with mode UNDEF; Clone starts from it and then overwrites every
 /// field.
 /// </summary>
 internal PixelDescriptor(){    bitsPerPixel = 0;
colorMode = CaldeLin.Imaging.Raster.Core.ImageMode.UNDEF;
numberOfComponent = 0;
bitsPerComponent = null;
byteOrder = CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian;
}
/// <summary>
/// Checks run in this order: the component array must be non-empty, its length must equal
/// GetComponentCount(mode), and the widths must sum to no more than pixelBits. ARGB1555 with
/// {1,5,5,5} sums to 16 and passes at 16 bits, while {5,6,5} for a four-component mode fails the
/// count check. The array is copied, and the byte order always starts as little-endian.
/// </summary>
internal PixelDescriptor(CaldeLin.Imaging.Raster.Core.ImageMode mode, int pixelBits, int[] componentBits){if (componentBits == null || componentBits.Length <= 0){throw new System.ArgumentException("Invalid Number of Bits per Component.");
}
colorMode = mode;
if (GetComponentCount(mode) != componentBits.Length){throw new System.ArgumentException("Number of Bits per Component Unmatched.");
}
numberOfComponent = componentBits.Length;
bitsPerComponent = new int[numberOfComponent];
bitsPerPixel = pixelBits;
int totalBits = 0;
for (int i = 0; i < bitsPerComponent.Length; i++){bitsPerComponent[i] = componentBits[i];
totalBits += bitsPerComponent[i];
}
if (bitsPerPixel < totalBits){throw new System.ArgumentException("Number of Bits per Component Out of Range.");
}
byteOrder = CaldeLin.Imaging.Raster.Inner.Core.ByteOrder.LittleEndian;
}
/// <summary>
/// Returns 1 for indexed and grayscale modes, 3 for three-channel modes, and 4 for modes with alpha
/// or a padding channel. Unlisted modes such as UNDEF get 0, which the constructor always rejects
/// because a non-empty component array cannot have length 0.
/// </summary>
internal static int GetComponentCount(CaldeLin.Imaging.Raster.Core.ImageMode mode){
 switch (mode){
case CaldeLin.Imaging.Raster.Core.ImageMode.Indexed1bpp :
case CaldeLin.Imaging.Raster.Core.ImageMode.Indexed4bpp :
case CaldeLin.Imaging.Raster.Core.ImageMode.Indexed8bpp :
case CaldeLin.Imaging.Raster.Core.ImageMode.GrayScale16bpp :
case CaldeLin.Imaging.Raster.Core.ImageMode.GrayScale8bpp :
{return 1;}
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB555 :
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB565 :
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB888 :
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB48bpp :
case CaldeLin.Imaging.Raster.Core.ImageMode.BGR565 :
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB332 :
case CaldeLin.Imaging.Raster.Core.ImageMode.BGR888 :
{return 3;}
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB1555 :
case CaldeLin.Imaging.Raster.Core.ImageMode.RGB0888 :
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB8888 :
case CaldeLin.Imaging.Raster.Core.ImageMode.PARGB8888 :
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB64bpp :
case CaldeLin.Imaging.Raster.Core.ImageMode.PARGB64bpp :
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB4444 :
case CaldeLin.Imaging.Raster.Core.ImageMode.BGRA8888 :
case CaldeLin.Imaging.Raster.Core.ImageMode.RGBA8888 :
case CaldeLin.Imaging.Raster.Core.ImageMode.XRGB8888 :
case CaldeLin.Imaging.Raster.Core.ImageMode.XBGR8888 :
case CaldeLin.Imaging.Raster.Core.ImageMode.ARGB2101010 :
case CaldeLin.Imaging.Raster.Core.ImageMode.ABGR2101010 :
case CaldeLin.Imaging.Raster.Core.ImageMode.ABGR8888 :
{return 4;}

}
return 0;
}
 /// <summary>
 /// Duplicates the component-width array, so the clone and the original can be changed
 /// independently.
 /// </summary>
 internal PixelDescriptor Clone(){    PixelDescriptor copy = new PixelDescriptor();
copy.bitsPerPixel = bitsPerPixel;
copy.colorMode = colorMode;
copy.numberOfComponent = numberOfComponent;
if (bitsPerComponent != null){copy.bitsPerComponent = new int[bitsPerComponent.Length];
 System.Array.Copy(bitsPerComponent, 0, copy.bitsPerComponent, 0, copy.bitsPerComponent.Length);
}
copy.byteOrder = byteOrder;
return copy;
}
 /// <summary>
 /// These setters assign fields directly and skip the constructor's checks, so keeping
 /// BitsPerPixel, NumberOfComponent and BitsPerComponent consistent is up to the caller.
 /// </summary>
 internal  int BitsPerPixel{    get{        return bitsPerPixel;
}    set{        bitsPerPixel = value;}
}
 internal CaldeLin.Imaging.Raster.Core.ImageMode ColorMode{    get{        return colorMode;
}    set{        colorMode = value;}
}
internal int NumberOfComponent{    get{        return numberOfComponent;
}    set{        numberOfComponent = value;}
}
 internal int[] BitsPerComponent{    get{        return bitsPerComponent;
}    set{        bitsPerComponent = value;}
}
 internal CaldeLin.Imaging.Raster.Inner.Core.ByteOrder ByteOrder{    get{        return byteOrder;
}    set{        byteOrder = value;}
}
}
/// <summary>
/// Stores horizontal and vertical resolution together with the unit they are expressed in; each
/// constructor that omits the unit uses Inch.
/// </summary>
internal class Resolution{
private CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit unit ;
 private float x ;
 private float y ;
 internal Resolution(){    unit = CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Inch;
 x = 0;
y = 0;
}
internal Resolution(CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit resolutionUnit){unit = resolutionUnit;
x = 0;
y = 0;
}
internal Resolution(float horizontal, float vertical){unit = CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Inch;
x = horizontal;
y = vertical;
}
internal Resolution(CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit resolutionUnit, float horizontal, float vertical){unit = resolutionUnit;
x = horizontal;
y = vertical;
}
/// <summary>
/// Each helper scales by one fixed factor; ConvertValue chooses which helper applies to a given
/// pair of units.
/// </summary>
internal static float CmToInch(float value){return value / 2.54F;
}
internal static float InchToCm(float value){return value * 2.54F;
}
internal static float MeterToInch(float value){return value * 39.37F;
}
internal static float InchToMeter(float value){return value * 0.0254F;
}
 /// <summary>
 /// Returns the value unchanged when the units match; otherwise it picks a scaling for the (from,
 /// to) pair among Inch, CM and Meter. Any pair not handled, such as a unit outside these three,
 /// throws ArgumentException.
 /// </summary>
 internal static float ConvertValue(float value, CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit fromUnit, CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit toUnit){if (fromUnit == toUnit){return value;
}
if (fromUnit == CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Inch){switch (toUnit){
case CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.CM :
return CmToInch(value);
case CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Meter :
return MeterToInch(value);
}
}
else if (fromUnit == CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.CM){switch (toUnit){
case CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Inch :
return InchToCm(value);
case CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Meter :
return value  * 100;
}
}
else if (fromUnit == CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Meter){switch (toUnit){
case CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.Inch :
return InchToMeter(value);
case CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit.CM :
return value  / 100;
}
}
throw new System.ArgumentException("Invalid Resolution Unit");
}
/// <summary>
/// Rewrites both stored values into newUnit and only then switches unit, because ConvertValue must
/// still see the old unit as the source. Calling it with the current unit does nothing.
/// </summary>
internal void ConvertUnit(CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit newUnit){if (unit == newUnit){return ;
}
x = ConvertValue(x, unit, newUnit);
y = ConvertValue(y, unit, newUnit);
unit = newUnit;
}
 /// <summary>
 /// Stored values always stay in the object's own unit: the getters convert on the way out, and the
 /// setters convert an incoming value into that unit.
 /// </summary>
 internal float GetX(CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit targetUnit){return ConvertValue(x, unit, targetUnit);
}
internal void SetX(float value, CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit valueUnit){x = ConvertValue(value, valueUnit, unit);
}
internal float GetY(CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit targetUnit){return ConvertValue(y, unit, targetUnit);
}
 internal void SetY(float value, CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit valueUnit){y = ConvertValue(value, valueUnit, unit);
}
/// <summary>
/// Copies the unit and both values; all are value types, so the copy is fully independent.
/// </summary>
internal Resolution Clone(){Resolution copy = new Resolution();
copy.unit = unit;
copy.x = x;
copy.y = y;
return copy;
}
 /// <summary>
 /// Setting Unit directly relabels the stored numbers without converting them, unlike ConvertUnit;
 /// X and Y likewise read and write raw values in the current unit.
 /// </summary>
 internal CaldeLin.Imaging.Raster.Inner.Core.ResolutionUnit Unit{    get{        return unit;
}    set{        unit = value;}
}
 internal float X{    get{        return x;
}    set{        x = value;}
}
 internal float Y{    get{        return y;
}    set{        y = value;}
}
}
}
namespace  Logging{
/// <summary>
/// Forwards a message to the method that matches its level.
/// </summary>
internal class Logger{
/// <summary>
/// Routes each of the six listed levels to its own method; a level not listed falls out of the
/// switch, and the message goes nowhere.
/// </summary>
internal static void Write(CaldeLin.Imaging.Raster.Inner.Log.Level level, string message){
 switch (level){
case CaldeLin.Imaging.Raster.Inner.Log.Level.ERROR :
WriteError(message); return ;
case CaldeLin.Imaging.Raster.Inner.Log.Level.WARN :
WriteWarning(message); return ;
case CaldeLin.Imaging.Raster.Inner.Log.Level.ATTENTION :
WriteAttention(message); return ;
case CaldeLin.Imaging.Raster.Inner.Log.Level.INFO :
WriteInfo(message); return ;
case CaldeLin.Imaging.Raster.Inner.Log.Level.DEBUG :
WriteDebug(message); return ;
case CaldeLin.Imaging.Raster.Inner.Log.Level.TRACE :
WriteTrace(message); return ;
}
}
 internal  static void WriteError(string message){
}
internal static void WriteWarning(string message){
}
internal  static void WriteAttention(string message){
}
internal  static void WriteInfo(string message){
}
internal static void WriteDebug(string message){
}
internal static void WriteTrace(string message){
}
 }
}
