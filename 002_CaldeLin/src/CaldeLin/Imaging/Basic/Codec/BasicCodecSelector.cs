using System;
using System.Text;
using System.IO;

namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// Basic Codec Selector
	/// </summary>
	public class BasicCodecSelector : BaseCodecSelector
	{
        /// <summary>
        /// Basic Codec selector
        /// </summary>
        public BasicCodecSelector()
		{
		}
		/// <summary>
		/// Get Decoder By File Path
		/// </summary>
		/// <param name="filePath">File Path</param>
		/// <returns>BaseDecoder</returns>
		public override BaseDecoder GetDecoderByFilePath(String filePath)
		{
			// Matches on the lowercased ending only, so "image.bmp" and "IMAGEBMP" both pick the
			// BMP decoder. "jpeg" matches nothing, and any other extension returns null.
			String newFilePath = filePath.ToLower();
			if (newFilePath.EndsWith("bmp")) { return new BMPDecoder(); }
			 if (newFilePath.EndsWith("gif")) { return new GIFDecoder(); }
			 if (newFilePath.EndsWith("jpg")) { return new JPGDecoder(); }
			 if (newFilePath.EndsWith("png")) { return new PNGDecoder(); }
			 return null;
		}
		/// <summary>
		/// Get Encoder By File Path
		/// </summary>
		/// <param name="filePath">File Path</param>
		/// <returns>BaseEncoder</returns>
		public override BaseEncoder GetEncoderByFilePath(String filePath)
		{
			// Uses the same suffix rules as the decoder lookup. Callers must handle the null that
			// comes back for an extension it does not know.
			String newFilePath = filePath.ToLower();
			if (newFilePath.EndsWith("bmp")) { return new BMPEncoder(); }
			if (newFilePath.EndsWith("gif")) { return new GIFEncoder(); }
			if (newFilePath.EndsWith("jpg")) { return new JPGEncoder(); }
			if (newFilePath.EndsWith("png")) { return new PNGEncoder(); }
			return null;
		}
	}
}
