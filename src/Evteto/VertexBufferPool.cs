/*
 * Keeps a fixed ring of vertex buffers, all created up front, and sends each vertex or index
 * upload to the buffer in the current slot. MoveNext advances that slot and wraps back to the
 * first buffer.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Evteto
{
	public class VertexBufferPool
	{
		int m_currentIndex;
		VertexBuffer[] m_buffers;

		public VertexBufferPool(int poolsize, int vertexCount, int indexCount, params VertexFormat[] formats)
		{
			m_buffers = new VertexBuffer[poolsize];
			for (int i = 0; i < poolsize; ++i)
				m_buffers[i] = AllocationTracker.CreateVertexBuffer (vertexCount, indexCount, formats);
			m_currentIndex = 0;
		}
		
		public VertexBufferPool (int poolsize, int vertexCount, params VertexFormat[] formats)
		{
			m_buffers = new VertexBuffer[poolsize];
			for (int i = 0; i < poolsize; ++i)
				m_buffers [i] = AllocationTracker.CreateVertexBuffer (vertexCount, formats);
			m_currentIndex = 0;
		}

		/// <summary>
		/// Writes the same indices into every buffer in the pool, regardless of the current slot.
		/// </summary>
		public void SetIndicesAll(ushort[] indices)
		{
			for (int i = 0; i < m_buffers.Length; ++i)
				m_buffers [i].SetIndices(indices);
		}

		public void SetIndices(ushort[] indices)
		{
			m_buffers[m_currentIndex].SetIndices(indices);
		}

		public void SetVertices (int stream, float[] verts)
		{
			m_buffers[m_currentIndex].SetVertices(stream, verts);
		}

		public void SetVertices (int stream, float[] verts, int to, int frm, int cnt)
		{
			m_buffers[m_currentIndex].SetVertices(stream, verts, to, frm, cnt);
		}

		public void SetVertices (float[] verts)
		{
			m_buffers[m_currentIndex].SetVertices (verts);
		}

		public VertexBuffer GetVertexBuffer()
		{
			return m_buffers[m_currentIndex];
		}

		/// <summary>
		/// For a pool of 3 the slot runs 0, 1, 2, then back to 0, so a buffer comes round again
		/// after poolsize moves.
		/// </summary>
		public void MoveNext ()
		{
			if (++m_currentIndex >= m_buffers.Length)
				m_currentIndex = 0;
		}
	}
}
