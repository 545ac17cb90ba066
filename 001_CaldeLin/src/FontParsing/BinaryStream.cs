/*
 * Reads and writes bytes and 16- and 32-bit integers at a cursor of its own, over either a
 * MemoryStream or a FileStream. Integers are big-endian by default, or little-endian when asked.
 * Each transfer except WriteBytes first seeks the underlying stream to that cursor, so the Seek
 * methods only change the cursor. When both streams exist, the memory stream is used. Errors are
 * caught rather than thrown: methods return 0 or -1 and set resultState to -1, and most successful
 * calls store their byte count there.
 */
using System;
using System.IO;

namespace FontParsing{
internal class BinaryStream {
/// <summary>
/// Set by the file-opening methods and empty for the memory constructor; Open reopens the file at
/// this path.
/// </summary>
private string path;
private System.IO.FileStream fileStream;
/// <summary>
/// Set true only by a successful open or create; Close and DeleteFile check it before closing the
/// file stream.
/// </summary>
private bool isOpen;
private System.IO.MemoryStream memoryStream;
/// <summary>
/// Length as recorded when the data source was set up; ReadBytes clamps against it rather than the
/// live stream length.
/// </summary>
private long length;
/// <summary>
/// Logical cursor, independent of the underlying stream's own position; reads and writes advance it
/// by the bytes they handle.
/// </summary>
private long position;
private int resultState;
/// <summary>
/// Leaves no stream attached, with length and position at their default 0; a file method must be
/// called before any transfer does anything.
/// </summary>
public BinaryStream(){
fileStream = null;
isOpen = false;
memoryStream = null;
}
/// <summary>
/// Length is captured here once, so bytes added later by WriteByte or the integer writers are not
/// reflected in Length.
/// </summary>
public BinaryStream(System.IO.MemoryStream stream){
path = "";
fileStream = null;
isOpen = false;
memoryStream = stream;
position = 0;
length = stream.Length;
}
private bool HasFileStream(){
return !(fileStream ==  null);
}
private bool IsOpen(){
return isOpen;
}
private bool HasMemoryStream(){
return !(memoryStream ==  null);
}
public string GetFilePath(){
return path;
}
/// <summary>
/// Asks the stream for its current length, unlike the Length property; with no stream or on an
/// exception it returns 0.
/// </summary>
public int GetFileLength(){
int fileLength;
fileLength = 0;
try{
if (HasMemoryStream()){
fileLength = (int)(memoryStream.Length);
} else if (HasFileStream()){
fileLength = (int)(fileStream.Length);
}
}catch (System.Exception){
}
return fileLength;
}
/// <summary>
/// No bounds check: negative or past-end cursors are accepted and only matter when a later transfer
/// seeks there.
/// </summary>
public int SeekBegin(long offset){
position = offset;
return (int)(position);
}
public int SeekCurrent(long offset){
position += offset;
return (int)(position);
}
/// <summary>
/// Offsets count from the last byte, not from the end: with a 100-byte source, SeekEnd(0) gives 99
/// and SeekEnd(1) gives 100.
/// </summary>
public int SeekEnd(long offset){
position = GetFileLength() + offset - 1;
return (int)(position);
}
/// <summary>
/// At end of data it returns 0 without advancing the cursor or touching resultState, so a real zero
/// byte and end of data look alike unless Offset is compared.
/// </summary>
public byte ReadByte(){
byte value;
int read;
value = 0;
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
read = memoryStream.ReadByte();
if (read == -1){
return 0;
}
value = (byte)read;
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
read = fileStream.ReadByte();
if (read == -1){
return 0;
}
value = (byte)read;
}
}catch (System.Exception){
resultState = -1;
return 0;
}
position += 1;
return value;
}
public ushort ReadUInt16(){
return ReadUInt16(true);
}
/// <summary>
/// Bytes missing at end of data stay zero, yet the cursor still advances by 2 and resultState
/// becomes 2. Example: bytes 0x12 0x34 give 0x1234 big-endian and 0x3412 little-endian.
/// </summary>
public ushort ReadUInt16(bool isBE){
ushort value;
byte[] bytes;
int index;
int read;
value = 0;
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
bytes = new byte[2];
for (index = 0; index < 2; index++){
read = memoryStream.ReadByte();
if (read == -1){
break;
}
bytes[index] = (byte)read;
}
if (isBE){
value = (ushort)(((bytes[0] & 0xFF) << 8) + (bytes[1] & 0xFF));
} else{
value = (ushort)(((bytes[1] & 0xFF) << 8) + (bytes[0] & 0xFF));
}
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
bytes = new byte[2];
for (index = 0; index < 2; index++){
read = fileStream.ReadByte();
if (read == -1){
break;
}
bytes[index] = (byte)read;
}
if (isBE){
value = (ushort)(((bytes[0] & 0xFF) << 8) + (bytes[1] & 0xFF));
} else{
value = (ushort)(((bytes[1] & 0xFF) << 8) + (bytes[0] & 0xFF));
}
}
}catch (System.Exception){
resultState = -1;
return 0;
}
resultState = 2;
position += 2;
return value;
}
public short ReadInt16(){
return ReadInt16(true);
}
/// <summary>
/// The same two-byte assembly cast to short, so the top bit becomes the sign: 0xFF 0xFE big-endian
/// is 0xFFFE, which is -2.
/// </summary>
public short ReadInt16(bool isBE){
short value;
byte[] bytes;
int index;
int read;
value = 0;
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
bytes = new byte[2];
for (index = 0; index < 2; index++){
read = memoryStream.ReadByte();
if (read == -1){
break;
}
bytes[index] = (byte)read;
}
if (isBE){
value = (short)(((bytes[0] & 0xFF) << 8) + (bytes[1] & 0xFF));
} else{
value = (short)(((bytes[1] & 0xFF) << 8) + (bytes[0] & 0xFF));
}
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
bytes = new byte[2];
for (index = 0; index < 2; index++){
read = fileStream.ReadByte();
if (read == -1){
break;
}
bytes[index] = (byte)read;
}
if (isBE){
value = (short)(((bytes[0] & 0xFF) << 8) + (bytes[1] & 0xFF));
} else{
value = (short)(((bytes[1] & 0xFF) << 8) + (bytes[0] & 0xFF));
}
}
}catch (System.Exception){
resultState = -1;
return 0;
}
resultState = 2;
position += 2;
return value;
}
public uint ReadUInt32(){
return ReadUInt32(true);
}
/// <summary>
/// Big-endian folds bytes[0] to bytes[3] left to right, each shift making room for the next byte.
/// Little-endian walks from bytes[3] down, so bytes[0] lands lowest. Example: 01 02 03 04 gives
/// 0x01020304 or 0x04030201.
/// </summary>
public uint ReadUInt32(bool isBE){
uint value;
byte[] bytes;
int index;
int read;
value = 0;
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
bytes = new byte[4];
for (index = 0; index < 4; index++){
read = memoryStream.ReadByte();
if (read == -1){
break;
}
bytes[index] = (byte)read;
}
if (isBE){
for (index = 0; index < 4; index++){
value <<= 8;
value |= (uint)((0 + bytes[index]) & 0xFF);
}
} else{
for (index = 3; index >= 0; index--){
value <<= 8;
value |= (uint)((0 + bytes[index]) & 0xFF);
}
}
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
bytes = new byte[4];
for (index = 0; index < 4; index++){
read = fileStream.ReadByte();
if (read == -1){
break;
}
bytes[index] = (byte)read;
}
if (isBE){
for (index = 0; index < 4; index++){
value <<= 8;
value |= (uint)((0 + bytes[index]) & 0xFF);
}
} else{
for (index = 3; index >= 0; index--){
value <<= 8;
value |= (uint)((0 + bytes[index]) & 0xFF);
}
}
}
}catch (System.Exception){
resultState = -1;
return 0;
}
resultState = 4;
position += 4;
return value;
}
public int ReadInt32(){
return ReadInt32(true);
}
/// <summary>
/// The shifts move the first byte into the sign bit, so FF FF FF FE big-endian gives -2.
/// </summary>
public int ReadInt32(bool isBE){
int value;
byte[] bytes;
int index;
int read;
value = 0;
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
bytes = new byte[4];
for (index = 0; index < 4; index++){
read = memoryStream.ReadByte();
if (read == -1){
break;
}
bytes[index] = (byte)read;
}
if (isBE){
for (index = 0; index < 4; index++){
value <<= 8;
value |= (0 + bytes[index]) & 0xFF;
}
} else{
for (index = 3; index >= 0; index--){
value <<= 8;
value |= (0 + bytes[index]) & 0xFF;
}
}
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
bytes = new byte[4];
for (index = 0; index < 4; index++){
read = fileStream.ReadByte();
if (read == -1){
break;
}
bytes[index] = (byte)read;
}
if (isBE){
for (index = 0; index < 4; index++){
value <<= 8;
value |= (0 + bytes[index]) & 0xFF;
}
} else{
for (index = 3; index >= 0; index--){
value <<= 8;
value |= (0 + bytes[index]) & 0xFF;
}
}
}
}catch (System.Exception){
resultState = -1;
return 0;
}
resultState = 4;
position += 4;
return value;
}
/// <summary>
/// Clamps the request to what remains before the tracked length and returns that count, not the
/// count the stream's Read reports. Example: length 10, cursor 8, len 5 reads 2 bytes and returns
/// 2.
/// </summary>
public int ReadBytes(byte[] buf, int off, int len){
try{
if (len + position > length){
len =(int)(length - position);
resultState = -1;
// A cursor already past the tracked length makes len negative; the call returns -1 with nothing
// read.
if (len < 0){
return -1;
}
}
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
memoryStream.Read(buf, off, len);
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
fileStream.Read(buf, off, len);
}
// On success this overwrites the -1 set during clamping, so a shortened read ends with resultState
// equal to the clamped count.
resultState = len;
position += len;
return len;
}catch (System.Exception){
resultState = -1;
return 0;
}
}
/// <summary>
/// Returns 1 and sets resultState to 0, unlike the wider writers that store their byte count; the
/// tracked length is not updated.
/// </summary>
public byte WriteByte(byte val){
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
memoryStream.WriteByte(val);
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
fileStream.WriteByte(val);
}
}catch (System.Exception){
resultState = -1;
return 0;
}
resultState = 0;
position += 1;
return 1;
}
public int WriteUInt16(ushort val){
return WriteUInt16(val, true);
}
/// <summary>
/// 0x1234 is written as 0x12 0x34 big-endian or 0x34 0x12 little-endian, with each byte masked to
/// its low 8 bits.
/// </summary>
public int WriteUInt16(ushort val, bool isBE){
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
if (isBE){
memoryStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
memoryStream.WriteByte((byte)((0 + val) & 0xFF));
} else{
memoryStream.WriteByte((byte)((0 + val) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
}
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
if (isBE){
fileStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
fileStream.WriteByte((byte)((0 + val) & 0xFF));
} else{
fileStream.WriteByte((byte)((0 + val) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
}
}
}catch (System.Exception){
resultState = -1;
return 0;
}
resultState = 2;
position += 2;
return 2;
}
public int WriteInt16(short val){
return WriteInt16(val, true);
}
/// <summary>
/// Shifting a negative short fills with sign bits, but the masks keep only the wanted byte: -2 is
/// written 0xFF 0xFE big-endian.
/// </summary>
public int WriteInt16(short val, bool isBE){
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
if (isBE){
memoryStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
memoryStream.WriteByte((byte)((0 + val) & 0xFF));
} else{
memoryStream.WriteByte((byte)((0 + val) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
}
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
if (isBE){
fileStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
fileStream.WriteByte((byte)((0 + val) & 0xFF));
} else{
fileStream.WriteByte((byte)((0 + val) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
}
}
}catch (System.Exception){
resultState = -1;
return 0;
}
resultState = 2;
position += 2;
return 2;
}
public int WriteUInt32(uint val){
return WriteUInt32(val, true);
}
/// <summary>
/// 0x01020304 goes out as 01 02 03 04 big-endian or 04 03 02 01 little-endian.
/// </summary>
public int WriteUInt32(uint val, bool isBE){
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
if (isBE){
memoryStream.WriteByte((byte)((0 + (val >> 24)) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 16)) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
memoryStream.WriteByte((byte)((0 + val) & 0xFF));
} else{
memoryStream.WriteByte((byte)((0 + val) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 16)) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 24)) & 0xFF));
}
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
if (isBE){
fileStream.WriteByte((byte)((0 + (val >> 24)) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 16)) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
fileStream.WriteByte((byte)((0 + val) & 0xFF));
} else{
fileStream.WriteByte((byte)((0 + val) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 16)) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 24)) & 0xFF));
}
}
}catch (System.Exception){
resultState = -1;
return 0;
}
resultState = 4;
position += 4;
return 4;
}
public int WriteInt32(int val){
return WriteInt32(val, true);
}
/// <summary>
/// Same byte order as WriteUInt32; arithmetic shifts on negative values are harmless because each
/// byte is masked.
/// </summary>
public int WriteInt32(int val, bool isBE){
try{
if (HasMemoryStream()){
memoryStream.Seek(position, System.IO.SeekOrigin.Begin);
if (isBE){
memoryStream.WriteByte((byte)((0 + (val >> 24)) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 16)) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
memoryStream.WriteByte((byte)((0 + val) & 0xFF));
} else{
memoryStream.WriteByte((byte)((0 + val) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 16)) & 0xFF));
memoryStream.WriteByte((byte)((0 + (val >> 24)) & 0xFF));
}
} else if (HasFileStream()){
fileStream.Seek(position, System.IO.SeekOrigin.Begin);
if (isBE){
fileStream.WriteByte((byte)((0 + (val >> 24)) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 16)) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
fileStream.WriteByte((byte)((0 + val) & 0xFF));
} else{
fileStream.WriteByte((byte)((0 + val) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 8)) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 16)) & 0xFF));
fileStream.WriteByte((byte)((0 + (val >> 24)) & 0xFF));
}
}
}catch (System.Exception){
resultState = -1;
return 0;
}
resultState = 4;
position += 4;
return 4;
}
/// <summary>
/// Does not seek to the cursor first, so bytes go wherever the underlying stream's own position
/// stands, normally just past the previous transfer.
/// </summary>
public int WriteBytes(byte[] buf, int off, int len){
try{
if (HasMemoryStream()){
memoryStream.Write(buf, off, len);
} else if (HasFileStream()){
fileStream.Write(buf, off, len);
}
}catch (System.Exception){
resultState = -1;
return 0;
}
// These updates run only when the write succeeded. This is the only write that grows the tracked
// length.
resultState = len;
position += len;
if (position > length){
length = position;
}
return len;
}
/// <summary>
/// resultState records whether the file existed (1) or not (-1) and is the return value. This
/// instance's file stream is closed first if open, whatever path is given.
/// </summary>
public int DeleteFile(string filePath){
if (filePath ==  null){
return -1;
}
try{
if (File.Exists(filePath)){
resultState = 1;
} else{
resultState = -1;
}
if (IsOpen()){
fileStream.Close();
isOpen = false;
}
File.Delete(filePath);
return resultState;
}catch (System.Exception){
resultState = -1;
return -1;
}
}
/// <summary>
/// Opens read-only, so later writes to this file fail and report 0. The length comes from FileInfo
/// before the stream opens, and a memory stream, if set, still takes precedence.
/// </summary>
public int OpenFile(string filePath){
if (filePath ==  null){
return -1;
}
try{
System.IO.FileInfo info;
info = new System.IO.FileInfo(filePath);
length = info.Length;
fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
path = filePath;
isOpen = true;
return 0;
}catch (System.Exception){
isOpen = false;
resultState = -1;
return -1;
}
}
/// <summary>
/// Deletes any existing file and opens a fresh read-write stream. Length and cursor keep their
/// previous values; only WriteBytes grows the length afterward.
/// </summary>
public int CreateFile(string filePath){
if (filePath ==  null){
return -1;
}
try{
if (File.Exists(filePath)){
File.Delete(filePath);
}
fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
path = filePath;
isOpen = true;
return 0;
}catch (System.Exception){
isOpen = false;
resultState = -1;
return -1;
}
}
/// <summary>
/// Keeps existing contents and starts the tracked length at their size, or 0 for a new file.
/// </summary>
public int OpenOrCreateFile(string filePath){
if (filePath ==  null){
return -1;
}
try{
System.IO.FileInfo info;
info = new System.IO.FileInfo(filePath);
length = info.Exists ? info.Length : 0;
fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite);
path = filePath;
isOpen = true;
return 0;
}catch (System.Exception){
isOpen = false;
resultState = -1;
return -1;
}
}
/// <summary>
/// Returns 0 without action when already open or when no file stream was ever set. Otherwise it
/// reopens the remembered path read-only through OpenFile and returns its result.
/// </summary>
public int Open(){
if (IsOpen()){
return 0;
}
try{
if (HasFileStream()){
return OpenFile(path);
}
}catch (System.Exception){
isOpen = false;
return -1;
}
return 0;
}
/// <summary>
/// Only the file stream is closed; a memory stream stays usable. If closing throws, isOpen stays
/// true and -1 is returned.
/// </summary>
public int Close(){
if (!IsOpen()){
return 0;
}
try{
if (HasFileStream()){
fileStream.Close();
isOpen = false;
}
}catch (System.Exception){
isOpen = true;
return -1;
}
return 0;
}
/// <summary>
/// The tracked length used by ReadBytes, which can lag behind GetFileLength after writes other than
/// WriteBytes.
/// </summary>
public long Length {
get { return length; }
}
public long Offset {
get { return position; }
}
public int ResultState {
get { return resultState; }
}
}
}
