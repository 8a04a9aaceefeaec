// Stand-in for QuickLZ (namespace Excel, as the reader library ships it): compress/decompress handed on to System.IO.Compression's Deflate.
using System;
using System.IO;
using System.IO.Compression;

namespace Excel
{
	/// <summary>
	/// Format (this replacement's own, not QuickLZ's): Int32 little-endian length of the original
	/// bytes, then the original bytes as a raw DEFLATE stream. Level 1 compresses fastest, any
	/// other level smallest. decompress throws InvalidDataException on anything else.
	/// </summary>
	public static class QuickLZ
	{
		public static byte[] compress(byte[] source, int level)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(BitConverter.GetBytes(source.Length), 0, 4);
				using (DeflateStream z = new DeflateStream(ms, level <= 1 ? CompressionLevel.Fastest : CompressionLevel.SmallestSize, true))
					z.Write(source, 0, source.Length);
				return ms.ToArray();
			}
		}

		public static byte[] decompress(byte[] source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (source.Length < 4)
				throw new InvalidDataException("QuickLZ: too short");
			int size = BitConverter.ToInt32(source, 0);
			if (size < 0)
				throw new InvalidDataException("QuickLZ: bad size");
			byte[] result = new byte[size];
			using (DeflateStream z = new DeflateStream(new MemoryStream(source, 4, source.Length - 4), CompressionMode.Decompress))
			{
				int got = 0;
				while (got < size)
				{
					int n = z.Read(result, got, size - got);
					if (n <= 0)
						throw new InvalidDataException("QuickLZ: data ends early");
					got += n;
				}
				if (z.ReadByte() != -1)
					throw new InvalidDataException("QuickLZ: data longer than its size");
			}
			return result;
		}
	}
}
