// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Graphics.VertexBuffer: keeps the
// counts and formats it was made with; the vertex and index data go nowhere.
using System;

namespace Sce.PlayStation.Core.Graphics
{
	public class VertexBuffer : IDisposable
	{
		private int m_vertexCount;
		private int m_indexCount;
		private VertexFormat[] m_formats;

		public VertexBuffer(int aVertexCount, params VertexFormat[] aFormats) : this(aVertexCount, 0, aFormats)
		{
		}

		public VertexBuffer(int aVertexCount, int anIndexCount, params VertexFormat[] aFormats)
		{
			m_vertexCount = aVertexCount;
			m_indexCount = anIndexCount;
			m_formats = aFormats;
		}

		public int VertexCount { get { return m_vertexCount; } }
		public int IndexCount { get { return m_indexCount; } }
		public VertexFormat[] Formats { get { return m_formats; } }

		public void SetVertices(Array aVertices) { }
		public void SetVertices(int aStream, Array aVertices) { }
		public void SetVertices(int aStream, Array aVertices, int aTo, int aFrom, int aCount) { }
		public void SetIndices(ushort[] anIndices) { }

		public void Dispose() { }
	}
}
