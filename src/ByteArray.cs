/*
 * Collects bytes written one at a time into an in-memory stream and returns them all as a new
 * array.
 */
using System.IO;

public class ByteArray {
	
	private MemoryStream stream;
	private BinaryWriter writer;

	public ByteArray(){
		stream = new MemoryStream ();
		writer = new BinaryWriter (stream);
	}
		
	public void writeByte (byte value){
		writer.Write (value);
	}

	public byte[] GetAllBytes () {
		byte[] c = new byte[stream.Length];
		// Writing leaves the position at the end, so it must be rewound or nothing would be read.
		stream.Position = 0;
		stream.Read (c, 0, c.Length);
		return c;
	}
}
