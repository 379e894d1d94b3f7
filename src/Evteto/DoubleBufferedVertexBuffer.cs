/*
 * Keeps two copies of a vertex buffer and alternates between them each frame. The static s_index
 * is shared by all instances, so one Flip call switches every instance at once. SetVertices and
 * GetVertexBuffer both use the current copy, while the other copy keeps the previous frame's data.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Evteto
{
  public class DoubleBufferedVertexBuffer
  {
    private static int s_index;
    private VertexBuffer[] m_vertexBuffers = new VertexBuffer[2];

    public DoubleBufferedVertexBuffer(int vertexCount, int indexCount, params VertexFormat[] formats)
    {
      m_vertexBuffers[0] = AllocationTracker.CreateVertexBuffer(vertexCount, indexCount, formats);
      m_vertexBuffers[1] = AllocationTracker.CreateVertexBuffer(vertexCount, indexCount, formats);
    }
    public DoubleBufferedVertexBuffer(int vertexCount, params VertexFormat[] formats)
    {
      m_vertexBuffers[0] = AllocationTracker.CreateVertexBuffer(vertexCount, formats);
      m_vertexBuffers[1] = AllocationTracker.CreateVertexBuffer(vertexCount, formats);
    }

    public void Dispose()
    {
      AllocationTracker.DisposeVertexBuffer(m_vertexBuffers[0]);
      AllocationTracker.DisposeVertexBuffer(m_vertexBuffers[1]);
    }

    /// <summary>
    /// Indices go into both copies, since either may be current.
    /// </summary>
    public void SetIndicesAll(ushort[] indices)
    {
      m_vertexBuffers[0].SetIndices(indices);
      m_vertexBuffers[1].SetIndices(indices);
    }

    public void SetVertices(int stream, float[] verts)
    {
      // After a Flip, the newly current copy holds older vertices until this is called again.
      m_vertexBuffers[s_index % 2].SetVertices(stream, verts);
    }

    public VertexBuffer GetVertexBuffer()
    {
      return(m_vertexBuffers[s_index % 2]);
    }

    public static void Flip()
    {
      ++s_index;
    }
  }
}
