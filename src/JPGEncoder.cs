using System;
using UnityEngine;

/// <summary>
/// Baseline JPEG encoder (ITU T.81): sequential DCT, 8-bit samples, YCbCr with no subsampling,
/// the example tables of Annex K, wrapped in a JFIF file.
/// </summary>
public class JPGEncoder {

	// Annex K, Table K.1: luminance quantisation table, row by row.
	private static readonly int[] STD_LUMINANCE_QT = {
		16, 11, 10, 16, 24, 40, 51, 61,
		12, 12, 14, 19, 26, 58, 60, 55,
		14, 13, 16, 24, 40, 57, 69, 56,
		14, 17, 22, 29, 51, 87, 80, 62,
		18, 22, 37, 56, 68, 109, 103, 77,
		24, 35, 55, 64, 81, 104, 113, 92,
		49, 64, 78, 87, 103, 121, 120, 101,
		72, 92, 95, 98, 112, 100, 103, 99
	};

	// Annex K, Table K.2: chrominance quantisation table, row by row.
	private static readonly int[] STD_CHROMINANCE_QT = {
		17, 18, 24, 47, 99, 99, 99, 99,
		18, 21, 26, 66, 99, 99, 99, 99,
		24, 26, 56, 99, 99, 99, 99, 99,
		47, 66, 99, 99, 99, 99, 99, 99,
		99, 99, 99, 99, 99, 99, 99, 99,
		99, 99, 99, 99, 99, 99, 99, 99,
		99, 99, 99, 99, 99, 99, 99, 99,
		99, 99, 99, 99, 99, 99, 99, 99
	};

	// ZIGZAG[k] is the row-major index of the k-th coefficient in zigzag order (Figure A.6).
	private static readonly int[] ZIGZAG = {
		0, 1, 8, 16, 9, 2, 3, 10,
		17, 24, 32, 25, 18, 11, 4, 5,
		12, 19, 26, 33, 40, 48, 41, 34,
		27, 20, 13, 6, 7, 14, 21, 28,
		35, 42, 49, 56, 57, 50, 43, 36,
		29, 22, 15, 23, 30, 37, 44, 51,
		58, 59, 52, 45, 38, 31, 39, 46,
		53, 60, 61, 54, 47, 55, 62, 63
	};

	// Annex K.3: number of codes of each length 1..16 (BITS) and the symbols in code order (HUFFVAL).
	private static readonly byte[] DC_LUMINANCE_BITS = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
	private static readonly byte[] DC_LUMINANCE_VALUES = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
	private static readonly byte[] DC_CHROMINANCE_BITS = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
	private static readonly byte[] DC_CHROMINANCE_VALUES = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
	private static readonly byte[] AC_LUMINANCE_BITS = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
	private static readonly byte[] AC_LUMINANCE_VALUES = {
		0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
		0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0,
		0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
		0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49,
		0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69,
		0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
		0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7,
		0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5,
		0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
		0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
		0xf9, 0xfa
	};
	private static readonly byte[] AC_CHROMINANCE_BITS = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
	private static readonly byte[] AC_CHROMINANCE_VALUES = {
		0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71,
		0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91, 0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0,
		0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
		0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48,
		0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68,
		0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
		0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5,
		0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3,
		0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
		0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
		0xf9, 0xfa
	};

	// COS[u * 8 + x] = C(u) / 2 * cos((2x + 1) u pi / 16), the 1-D factor of the FDCT of A.3.3.
	private static readonly float[] COS = MakeCosTable();

	private BitmapData image;
	private ByteArray byteout = new ByteArray();
	private int[] yTable = new int[64];
	private int[] uvTable = new int[64];
	private BitString[] ydcCodes;
	private BitString[] uvdcCodes;
	private BitString[] yacCodes;
	private BitString[] uvacCodes;

	// Bits not yet written as a whole byte, the oldest in the high bits.
	private int bitBuffer;
	private int bitCount;

	public JPGEncoder(Color[] pixels, int width, int height, int quality) {
		image = new BitmapData(pixels, width, height);
		SetQuality(quality);
		ydcCodes = MakeCodes(DC_LUMINANCE_BITS, DC_LUMINANCE_VALUES);
		uvdcCodes = MakeCodes(DC_CHROMINANCE_BITS, DC_CHROMINANCE_VALUES);
		yacCodes = MakeCodes(AC_LUMINANCE_BITS, AC_LUMINANCE_VALUES);
		uvacCodes = MakeCodes(AC_CHROMINANCE_BITS, AC_CHROMINANCE_VALUES);
	}

	/// <summary>
	/// The encoded file; empty until doEncoding has run.
	/// </summary>
	public byte[] GetBytes() {
		return byteout.GetAllBytes();
	}

	/// <summary>
	/// Writes the whole JFIF file: headers, the one interleaved scan, and the end marker.
	/// </summary>
	public void doEncoding() {
		WriteMarker(0xD8); // SOI
		WriteAPP0();
		WriteDQT();
		WriteSOF0();
		WriteDHT();
		WriteSOS();

		float[] yBlock = new float[64];
		float[] cbBlock = new float[64];
		float[] crBlock = new float[64];
		int yDC = 0, cbDC = 0, crDC = 0;
		for (int top = 0; top < image.height; top += 8) {
			for (int left = 0; left < image.width; left += 8) {
				ReadBlock(left, top, yBlock, cbBlock, crBlock);
				yDC = EncodeBlock(yBlock, yTable, yDC, ydcCodes, yacCodes);
				cbDC = EncodeBlock(cbBlock, uvTable, cbDC, uvdcCodes, uvacCodes);
				crDC = EncodeBlock(crBlock, uvTable, crDC, uvdcCodes, uvacCodes);
			}
		}

		// Pads the last byte with 1 bits (F.1.2.3).
		if (bitCount > 0) {
			WriteBits(new BitString { len = 8 - bitCount, val = (1 << (8 - bitCount)) - 1 });
		}
		WriteMarker(0xD9); // EOI
	}

	/// <summary>
	/// Scales the example tables as the IJG library does: quality 50 keeps them, 100 makes every step 1.
	/// </summary>
	private void SetQuality(int quality) {
		quality = Math.Clamp(quality, 1, 100);
		int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
		for (int i = 0; i < 64; i++) {
			yTable[i] = Math.Clamp((STD_LUMINANCE_QT[i] * scale + 50) / 100, 1, 255);
			uvTable[i] = Math.Clamp((STD_CHROMINANCE_QT[i] * scale + 50) / 100, 1, 255);
		}
	}

	/// <summary>
	/// Builds the code of each symbol from BITS and HUFFVAL (Annex C): codes of one length are
	/// consecutive, and each longer length starts at the next code shifted left.
	/// </summary>
	private static BitString[] MakeCodes(byte[] bits, byte[] values) {
		BitString[] codes = new BitString[256];
		int code = 0;
		int k = 0;
		for (int len = 1; len <= 16; len++) {
			for (int i = 0; i < bits[len - 1]; i++) {
				codes[values[k++]] = new BitString { len = len, val = code++ };
			}
			code <<= 1;
		}
		return codes;
	}

	private static float[] MakeCosTable() {
		float[] table = new float[64];
		for (int u = 0; u < 8; u++) {
			double c = u == 0 ? Math.Sqrt(0.5) : 1.0;
			for (int x = 0; x < 8; x++) {
				table[u * 8 + x] = (float)(c / 2 * Math.Cos((2 * x + 1) * u * Math.PI / 16));
			}
		}
		return table;
	}

	/// <summary>
	/// Reads the 8x8 block whose top-left pixel is (left, top) counted from the top row, converted
	/// to level-shifted Y, Cb and Cr (JFIF). The rows are kept bottom first, so they are read
	/// flipped; past the right or bottom edge the bitmap repeats its last column or row.
	/// </summary>
	private void ReadBlock(int left, int top, float[] yBlock, float[] cbBlock, float[] crBlock) {
		for (int row = 0; row < 8; row++) {
			for (int col = 0; col < 8; col++) {
				Color c = image.getPixelColor(left + col, image.height - 1 - (top + row));
				float r = Math.Clamp(c.r, 0f, 1f) * 255f;
				float g = Math.Clamp(c.g, 0f, 1f) * 255f;
				float b = Math.Clamp(c.b, 0f, 1f) * 255f;
				int i = row * 8 + col;
				yBlock[i] = 0.299f * r + 0.587f * g + 0.114f * b - 128f;
				cbBlock[i] = -0.168736f * r - 0.331264f * g + 0.5f * b;
				crBlock[i] = 0.5f * r - 0.418688f * g - 0.081312f * b;
			}
		}
	}

	/// <summary>
	/// Forward DCT of one block (A.3.3), done as rows then columns, and quantised (A.3.4).
	/// Returns the quantised coefficients in row-major order.
	/// </summary>
	private static int[] TransformBlock(float[] block, int[] table) {
		float[] rows = new float[64];
		for (int y = 0; y < 8; y++) {
			for (int u = 0; u < 8; u++) {
				float sum = 0f;
				for (int x = 0; x < 8; x++) {
					sum += COS[u * 8 + x] * block[y * 8 + x];
				}
				rows[y * 8 + u] = sum;
			}
		}
		int[] result = new int[64];
		for (int u = 0; u < 8; u++) {
			for (int v = 0; v < 8; v++) {
				float sum = 0f;
				for (int y = 0; y < 8; y++) {
					sum += COS[v * 8 + y] * rows[y * 8 + u];
				}
				result[v * 8 + u] = (int)Math.Round(sum / table[v * 8 + u], MidpointRounding.AwayFromZero);
			}
		}
		return result;
	}

	/// <summary>
	/// Codes one block (F.1.2): the DC difference from the previous block of the component,
	/// then the AC coefficients in zigzag order as runs of zeros. Returns this block's DC.
	/// </summary>
	private int EncodeBlock(float[] block, int[] table, int prevDC, BitString[] dcCodes, BitString[] acCodes) {
		int[] coef = TransformBlock(block, table);
		int dc = coef[0];
		WriteValue(dc - prevDC, 0, dcCodes);

		int lastNonZero = 63;
		while (lastNonZero > 0 && coef[ZIGZAG[lastNonZero]] == 0) {
			lastNonZero--;
		}
		int run = 0;
		for (int k = 1; k <= lastNonZero; k++) {
			int value = coef[ZIGZAG[k]];
			if (value == 0) {
				run++;
				continue;
			}
			while (run >= 16) {
				WriteBits(acCodes[0xF0]); // ZRL: sixteen zeros
				run -= 16;
			}
			WriteValue(value, run, acCodes);
			run = 0;
		}
		if (lastNonZero < 63) {
			WriteBits(acCodes[0x00]); // EOB
		}
		return dc;
	}

	/// <summary>
	/// Writes the Huffman code of (run, size) and then the size extra bits of value (F.1.2.1):
	/// a negative value is sent as value - 1 in its low size bits.
	/// </summary>
	private void WriteValue(int value, int run, BitString[] codes) {
		int magnitude = Math.Abs(value);
		int size = 0;
		while (magnitude > 0) {
			size++;
			magnitude >>= 1;
		}
		WriteBits(codes[(run << 4) | size]);
		if (size > 0) {
			int bits = value < 0 ? value - 1 : value;
			WriteBits(new BitString { len = size, val = bits & ((1 << size) - 1) });
		}
	}

	/// <summary>
	/// Appends a code to the entropy-coded data, writing each whole byte and a 0x00 after every 0xFF
	/// so that it cannot be read as a marker (F.1.2.3).
	/// </summary>
	private void WriteBits(BitString bs) {
		bitBuffer = (bitBuffer << bs.len) | (bs.val & ((1 << bs.len) - 1));
		bitCount += bs.len;
		while (bitCount >= 8) {
			byte b = (byte)(bitBuffer >> (bitCount - 8));
			byteout.writeByte(b);
			if (b == 0xFF) {
				byteout.writeByte(0);
			}
			bitCount -= 8;
		}
		bitBuffer &= (1 << bitCount) - 1;
	}

	private void WriteMarker(int code) {
		byteout.writeByte(0xFF);
		byteout.writeByte((byte)code);
	}

	private void WriteWord(int value) {
		byteout.writeByte((byte)(value >> 8));
		byteout.writeByte((byte)value);
	}

	/// <summary>
	/// JFIF header: version 1.1, no units, aspect 1:1, no thumbnail.
	/// </summary>
	private void WriteAPP0() {
		WriteMarker(0xE0);
		WriteWord(16);
		foreach (char c in "JFIF\0") {
			byteout.writeByte((byte)c);
		}
		byteout.writeByte(1);
		byteout.writeByte(1);
		byteout.writeByte(0);
		WriteWord(1);
		WriteWord(1);
		byteout.writeByte(0);
		byteout.writeByte(0);
	}

	/// <summary>
	/// Both quantisation tables, 8-bit, in zigzag order: 0 for Y, 1 for Cb and Cr.
	/// </summary>
	private void WriteDQT() {
		WriteMarker(0xDB);
		WriteWord(2 + 2 * 65);
		int[][] tables = { yTable, uvTable };
		for (int t = 0; t < 2; t++) {
			byteout.writeByte((byte)t);
			for (int k = 0; k < 64; k++) {
				byteout.writeByte((byte)tables[t][ZIGZAG[k]]);
			}
		}
	}

	/// <summary>
	/// Baseline frame: 8-bit precision, the size, and three components with no subsampling.
	/// </summary>
	private void WriteSOF0() {
		WriteMarker(0xC0);
		WriteWord(8 + 3 * 3);
		byteout.writeByte(8);
		WriteWord(image.height);
		WriteWord(image.width);
		byteout.writeByte(3);
		for (int id = 1; id <= 3; id++) {
			byteout.writeByte((byte)id);
			byteout.writeByte(0x11);
			byteout.writeByte((byte)(id == 1 ? 0 : 1));
		}
	}

	/// <summary>
	/// The four Huffman tables: class 0 (DC) or 1 (AC) in the high nibble, the table number in the low.
	/// </summary>
	private void WriteDHT() {
		byte[][] bits = { DC_LUMINANCE_BITS, AC_LUMINANCE_BITS, DC_CHROMINANCE_BITS, AC_CHROMINANCE_BITS };
		byte[][] values = { DC_LUMINANCE_VALUES, AC_LUMINANCE_VALUES, DC_CHROMINANCE_VALUES, AC_CHROMINANCE_VALUES };
		byte[] ids = { 0x00, 0x10, 0x01, 0x11 };
		int length = 2;
		for (int t = 0; t < 4; t++) {
			length += 1 + 16 + values[t].Length;
		}
		WriteMarker(0xC4);
		WriteWord(length);
		for (int t = 0; t < 4; t++) {
			byteout.writeByte(ids[t]);
			foreach (byte b in bits[t]) {
				byteout.writeByte(b);
			}
			foreach (byte v in values[t]) {
				byteout.writeByte(v);
			}
		}
	}

	/// <summary>
	/// One scan over the three components (Y on tables 0, Cb and Cr on tables 1), full spectral range.
	/// </summary>
	private void WriteSOS() {
		WriteMarker(0xDA);
		WriteWord(6 + 2 * 3);
		byteout.writeByte(3);
		for (int id = 1; id <= 3; id++) {
			byteout.writeByte((byte)id);
			byteout.writeByte((byte)(id == 1 ? 0x00 : 0x11));
		}
		byteout.writeByte(0);
		byteout.writeByte(63);
		byteout.writeByte(0);
	}
}
