/*
 * Works on packed 1-bit pages: rows are wm bytes apart in wn, and the leftmost pixel of a byte is
 * its top bit. GetPixel and SetPixel read coordinates outside wk by wl as 0 and ignore writes
 * there. Compose clips a source image and merges it pixel by pixel with one of five operators;
 * ComposeAligned adds a byte-wise OR path and otherwise falls back to Compose.
 */
using System;
using CaldeLin.Imaging.Basic.Codec.Inner.JBIG2;
using CaldeLin.Imaging.Basic;

namespace Jbig2Callbacks
{
    internal class PixelOps
    {
		/// <summary>
		/// Acts only when the width equals wk: wn is reallocated to wm * height bytes, keeping the
		/// existing rows, truncating when it shrinks and zero-filling when it grows.
		/// </summary>
		internal static Jbig2Page ResizeHeight(Jbig2Page page, int width, int height)
        {
			if (width == page.wk) {
				byte[] data = new byte[page.wm * height];
				Array.Copy (page.wn, 0, data, 0, Math.Min (page.wn.Length, data.Length));
				page.wn = data;
				page.wl = height;
			}
			return null;
		}
		/// <summary>
		/// A negative offset skips source columns or rows: a 10-wide image at x = -3 starts at
		/// source column 3 with width 7 at page column 0. The span is then cut at the page edge,
		/// and an operator not listed leaves the page unchanged.
		/// </summary>
		internal static int Compose(Jbig2Page page, Jbig2Page image, int x, int y, Jbig2ComposeOp op)
		{
			int col;
			int row;
			int width = image.wk;
			int height = image.wl;
			int srcX = 0;
			int srcY = 0;
			if (x < 0) {
				srcX += -x;
				width -= -x;
				x = 0;
			}
			if (y < 0) {
				srcY += -y;
				height -= -y;
				y = 0;
			}
			if (x + width >= page.wk) {
				width = page.wk - x;
			}
			if (y + height >= page.wl) {
				height = page.wl - y;
			}
			switch (op) {
			case Jbig2ComposeOp.JBIG2_COMPOSE_OR:
				row = 0;
				while (row < height) {
					col = 0;
					while (col < width) {
						PixelOps.SetPixel (page, col + x, row + y, !((PixelOps.GetPixel (image, col + srcX, row + srcY) | PixelOps.GetPixel (page, col + x, row + y)) == 0));
						col++;
					}
					row++;
				}
				break;
			case Jbig2ComposeOp.JBIG2_COMPOSE_AND:
				row = 0;
				while (row < height) {
					col = 0;
					while (col < width) {
						PixelOps.SetPixel (page, col + x, row + y, !((PixelOps.GetPixel (image, col + srcX, row + srcY) & PixelOps.GetPixel (page, col + x, row + y)) == 0));
						col++;
					}
					row++;
				}
				break;
			case Jbig2ComposeOp.JBIG2_COMPOSE_XOR:
				row = 0;
				while (row < height) {
					col = 0;
					while (col < width) {
						PixelOps.SetPixel (page, col + x, row + y, !((PixelOps.GetPixel (image, col + srcX, row + srcY) ^ PixelOps.GetPixel (page, col + x, row + y)) == 0));
						col++;
					}
					row++;
				}
				break;
			case Jbig2ComposeOp.JBIG2_COMPOSE_XNOR:
				row = 0;
				while (row < height) {
					col = 0;
					while (col < width) {
						PixelOps.SetPixel (page, col + x, row + y, ((PixelOps.GetPixel (image, col + srcX, row + srcY) ^ PixelOps.GetPixel (page, col + x, row + y)) == 0));
						col++;
					}
					row++;
				}
				break;
			case Jbig2ComposeOp.JBIG2_COMPOSE_REPLACE:
				row = 0;
				while (row < height) {
					col = 0;
					while (col < width) {
						PixelOps.SetPixel (page, col + x, row + y, !(PixelOps.GetPixel (image, col + srcX, row + srcY) == 0));
						col++;
					}
					row++;
				}
				break;
			}
			return 0;
		}
		/// <summary>
		/// Only OR at a non-negative offset has a byte-wise path; the rest falls back to the per-pixel Compose.
		/// This path only ever sets bits and never clears them.
		/// </summary>
		internal static int ComposeAligned(Jbig2Page page, Jbig2Page image, int x, int y, Jbig2ComposeOp op)
		{
			if (op != Jbig2ComposeOp.JBIG2_COMPOSE_OR || x < 0 || y < 0) {
				return Compose (page, image, x, y, op);
			}
			int col;
			int row;
			int width = image.wk;
			int height = image.wl;
			if (x < 0) {
				width += x;
				x = 0;
			}
			if (y < 0) {
				height += y;
				y = 0;
			}
			width = ((x + width < page.wk) ? width : (page.wk - x));
			height = ((y + height < page.wl) ? height : (page.wl - y));
			// Page byte columns touched and the bit offset of x: x = 11 with width 10 gives bytes
			// 1 to 2 and shift 3.
			int firstByte = x >> 3;
			int lastByte = x + width - 1 >> 3;
			int shift = x & 7;
			int srcIndex = 0;
			int srcRowStart = 0;
			int dstIndex = 0;
			int dstRowStart = 0;
			srcIndex = srcRowStart;
			dstRowStart = y * page.wm + firstByte;
			dstIndex = dstRowStart;
			byte leftMask;
			byte rightMask;
			// Span within one page byte: leftMask keeps the top width bits of the source byte, so
			// width 3 gives 224, and the shift moves them to column x.
			if (firstByte == lastByte) {
				leftMask = (byte)(256 - (256 >> width));
				row = 0;
				while (row < height) {
					page.wn [dstIndex] |= (byte)((image.wn [srcIndex] & leftMask) >> shift);
					dstIndex += page.wm;
					srcIndex += image.wm;
					row++;
				}
			} else if (shift == 0) {
				rightMask = (byte)(((width & 7) != 0) ? (256 - (1 << 8 - (width & 7))) : 255);
				row = 0;
				while (row < height) {
					col = firstByte;
					while (col < lastByte) {
						page.wn [dstIndex++] |= image.wn [srcIndex++];
						col++;
					}
					page.wn [dstIndex] |= (byte)(image.wn [srcIndex] & rightMask);
					dstIndex = (dstRowStart += page.wm);
					srcIndex = (srcRowStart += image.wm);
					row++;
				}
			} else {
				bool extraByte = width + 7 >> 3 < (x + width + 7 >> 3) - (x >> 3);
				leftMask = (byte)(256 - (1 << shift));
				if (extraByte) {
					rightMask = (byte)((256 - (256 >> (x + width & 7))) >> 8 - shift);
				} else {
					rightMask = (byte)(256 - (256 >> (width & 7)));
				}
				row = 0;
				while (row < height) {
					page.wn [dstIndex++] |= (byte)((image.wn [srcIndex] & leftMask) >> shift);
					col = firstByte;
					while (col < lastByte - 1) {
						page.wn [dstIndex] |= (byte)((image.wn [srcIndex++] & ~leftMask) << 8 - shift);
						page.wn [dstIndex++] |= (byte)((image.wn [srcIndex] & leftMask) >> shift);
						col++;
					}
					if (extraByte) {
						page.wn [dstIndex] |= (byte)((image.wn [srcIndex] & rightMask) << 8 - shift);
					} else {
						page.wn [dstIndex] |= (byte)((image.wn [srcIndex] & ~leftMask) << 8 - shift | (image.wn [srcIndex + 1] & rightMask) >> shift);
					}
					dstIndex = (dstRowStart += page.wm);
					srcIndex = (srcRowStart += image.wm);
					row++;
				}
			}
			return 0;
		}
		/// <summary>
		/// Sets each of the first wm * wl bytes to 255 for any nonzero value and to 0 otherwise.
		/// </summary>
		internal static void Fill(Jbig2Stream stream, Jbig2Page page, int value)
		{
			byte fill;
			if (value != 0) {
				fill = byte.MaxValue;
			} else {
				fill = 0;
			}
			for (int i = 0; i < page.wm * page.wl; i++) {
				page.wn [i] = fill;
			}
		}
		/// <summary>
		/// The byte is x / 8 plus wm bytes per row, at bit 7 - x % 8, so x = 10 reads bit 5 of byte
		/// 1; the index is used only after the range checks pass.
		/// </summary>
		internal static int GetPixel(Jbig2Page page, int x, int y)
        {
			int width = page.wk;
			int height = page.wl;
			int index = (x >> 3) + y * page.wm;
			int bit = 7 - (x & 7);
			if (x < 0 || x >= width) {
				return 0;
			}
			if (y < 0 || y >= height) {
				return 0;
			}
			return page.wn [index] >> bit & 1;
		}
		/// <summary>
		/// Returns 1 when the pixel is written and 0 outside the page; the mask clears just the
		/// target bit, so for bit 5, (1 &lt;&lt; 5) ^ 255 is 223.
		/// </summary>
		internal static int SetPixel(Jbig2Page page, int x, int y, bool value)
		{
			int width = page.wk;
			int height = page.wl;
			if (x < 0 || x >= width) {
				return 0;
			}
			if (y < 0 || y >= height) {
				return 0;
			}
			int index = (x >> 3) + y * page.wm;
			int bit = 7 - (x & 7);
			int mask = 1 << bit ^ 255;
			int cleared = (int)page.wn [index] & mask;
			page.wn [index] = (byte)(cleared | ((!value) ? 0 : 1) << bit);
			return 1;
		}
    }
}
