// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Graphics.Texture and Texture2D: no
// pixels are kept; the size comes from the PNG file's header.
using System;
using System.IO;

namespace Sce.PlayStation.Core.Graphics
{
	public class Texture : IDisposable
	{
		protected int m_width;
		protected int m_height;
		protected PixelFormat m_format;
		internal TextureFilterMode m_magFilter;
		internal TextureFilterMode m_minFilter;
		internal TextureFilterMode m_mipFilter;

		public int Width { get { return m_width; } }
		public int Height { get { return m_height; } }
		public PixelFormat Format { get { return m_format; } }

		public void SetFilter(TextureFilterMode aMag, TextureFilterMode aMin, TextureFilterMode aMip)
		{
			m_magFilter = aMag;
			m_minFilter = aMin;
			m_mipFilter = aMip;
		}

		public void Dispose() { }
	}

	public class Texture2D : Texture
	{
		private static readonly byte[] PNG_SIGNATURE = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

		public Texture2D(string aFilename, bool aMipmap) : this(aFilename, aMipmap, PixelFormat.Rgba)
		{
		}

		/// <summary>
		/// Reads the width and height from the PNG's IHDR chunk (bytes 16-23, big-endian). A missing
		/// file throws FileNotFoundException, a file that is not a PNG InvalidDataException.
		/// </summary>
		public Texture2D(string aFilename, bool aMipmap, PixelFormat aFormat)
		{
			byte[] lHeader = new byte[24];
			using (FileStream lStream = File.OpenRead(aFilename))
			{
				if (lStream.ReadAtLeast(lHeader, lHeader.Length, false) < lHeader.Length
					|| !lHeader.AsSpan(0, 8).SequenceEqual(PNG_SIGNATURE)
					|| lHeader[12] != 'I' || lHeader[13] != 'H' || lHeader[14] != 'D' || lHeader[15] != 'R')
				{
					throw new InvalidDataException("Not a PNG file: " + aFilename);
				}
			}
			m_width = (lHeader[16] << 24) | (lHeader[17] << 16) | (lHeader[18] << 8) | lHeader[19];
			m_height = (lHeader[20] << 24) | (lHeader[21] << 16) | (lHeader[22] << 8) | lHeader[23];
			m_format = aFormat;
		}
	}
}
