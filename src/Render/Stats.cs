/*
 * Collects per-frame rendering counters: draw calls with their primitive and vertex totals, state
 * sets, and sprite work. Each kind of state set (texture, transform matrix, camera matrix, vertex
 * shader, pixel shader, blend) is split into total calls and calls that changed the state. Reset
 * counts a frame and zeroes the draw, state and sprite render counters. ResetEnd zeroes the sprite
 * update, vertex and matrix counters, so the two groups are cleared separately. The getters return
 * the current values.
 */
namespace Render
{
  public class Stats
  {
    /// <summary>
    /// Never cleared; each Reset adds one to it.
    /// </summary>
    int m_frames;
    int m_drawCallCount;
    int m_drawCallPrims;
    int m_drawCallVerts;
    int m_textureCount;
    int m_textureChanges;
    int m_transMatCount;
    int m_transMatChanges;
    int m_camMatCount;
    int m_camMatChanges;
    int m_vertShaderCount;
    int m_vertShaderChanges;
    int m_pixelShaderCount;
    int m_pixelShaderChanges;
    int m_blendCount;
    int m_blendChanges;
    int m_spriteUpdateCount;
    int m_spriteUpdatePass;
    int m_spriteVertCount;
    int m_spriteMatrixCount;
    int m_spriteRenderCount;

    public void Reset()
    {
      ++m_frames;
      m_drawCallCount = 0;
      m_drawCallPrims = 0;
      m_drawCallVerts = 0;
      m_textureCount = 0;
      m_textureChanges = 0;
      m_transMatCount = 0;
      m_transMatChanges = 0;
      m_camMatCount = 0;
      m_camMatChanges = 0;
      m_vertShaderCount = 0;
      m_vertShaderChanges = 0;
      m_pixelShaderCount = 0;
      m_pixelShaderChanges = 0;
      m_blendCount = 0;
      m_blendChanges = 0;
      // m_spriteRenderCount is cleared here with the draw counters, unlike the other sprite
      // counters, which only ResetEnd clears.
      m_spriteRenderCount = 0;
    }

    public void ResetEnd()
    {
      m_spriteUpdateCount = 0;
      m_spriteUpdatePass = 0;
      m_spriteVertCount = 0;
      m_spriteMatrixCount = 0;
    }

    public void AddDrawCall(int aNumPrims, int aNumVerts)
    {
      ++m_drawCallCount;
      m_drawCallPrims += aNumPrims;
      m_drawCallVerts += aNumVerts;
    }

    /// <summary>
    /// The Count field counts every call, and the Changes field only calls made with aDiffFlag set.
    /// For example, 10 texture sets of which 3 pass true give a count of 10 and changes of 3.
    /// </summary>
    public void AddSetTexture(bool aDiffFlag)
    {
      ++m_textureCount;
      m_textureChanges += aDiffFlag ? 1 : 0;
    }

    public void AddSetTransformMatrix(bool aDiffFlag)
    {
      ++m_transMatCount;
      m_transMatChanges += aDiffFlag ? 1 : 0;
    }

    public void AddSetCameraMatrix(bool aDiffFlag)
    {
      ++m_camMatCount;
      m_camMatChanges += aDiffFlag ? 1 : 0;
    }

    public void AddSetVertexShader(bool aDiffFlag)
    {
      ++m_vertShaderCount;
      m_vertShaderChanges += aDiffFlag ? 1 : 0;
    }

    public void AddSetPixelShader(bool aDiffFlag)
    {
      ++m_pixelShaderCount;
      m_pixelShaderChanges += aDiffFlag ? 1 : 0;
    }

    public void AddSetBlend(bool aDiffFlag)
    {
      ++m_blendCount;
      m_blendChanges += aDiffFlag ? 1 : 0;
    }

    /// <summary>
    /// The pass counter counts only the calls made with aPassFlag set.
    /// </summary>
    public void AddSpriteUpdate(bool aPassFlag)
    {
      ++m_spriteUpdateCount;
      m_spriteUpdatePass += aPassFlag ? 1 : 0;
    }

    public void AddSpriteVertUpdate()
    {
      ++m_spriteVertCount;
    }

    public void AddSpriteMatrixUpdate()
    {
      ++m_spriteMatrixCount;
    }

    public void AddSpriteRender()
    {
      ++m_spriteRenderCount;
    }

    public int GetFrames()
    {
      return(m_frames);
    }

    public int GetDrawCallCount()
    {
      return(m_drawCallCount);
    }

    public int GetDrawCallPrims()
    {
      return(m_drawCallPrims);
    }

    public int GetDrawCallVerts()
    {
      return(m_drawCallVerts);
    }

    public int GetSetTextureCount()
    {
      return(m_textureCount);
    }

    public int GetSetTextureChanges()
    {
      return(m_textureChanges);
    }

    public int GetSetTransMatCount()
    {
      return(m_transMatCount);
    }

    public int GetSetTransMatChanges()
    {
      return(m_transMatChanges);
    }

    public int GetSetCameraMatCount()
    {
      return(m_camMatCount);
    }

    public int GetSetCameraMatChanges()
    {
      return(m_camMatChanges);
    }

    public int GetSetVertShaderCount()
    {
      return(m_vertShaderCount);
    }

    public int GetSetVertShaderChanges()
    {
      return(m_vertShaderChanges);
    }

    public int GetSetPixelShaderCount()
    {
      return(m_pixelShaderCount);
    }

    public int GetSetPixelShaderChanges()
    {
      return(m_pixelShaderChanges);
    }

    public int GetSetBlendCount()
    {
      return(m_blendCount);
    }

    public int GetSetBlendChanges()
    {
      return(m_blendChanges);
    }

    public int GetSpriteUpdateCount()
    {
      return(m_spriteUpdateCount);
    }

    /// <summary>
    /// Returns m_spriteUpdatePass, the number of sprite updates made with the pass flag set.
    /// </summary>
    public int GetSpriteUpdateChanges()
    {
      return(m_spriteUpdatePass);
    }

    public int GetSpriteVertCount()
    {
      return(m_spriteVertCount);
    }

    public int GetSpriteMatrixCount()
    {
      return(m_spriteMatrixCount);
    }

    public int GetSpriteRenderCount()
    {
      return(m_spriteRenderCount);
    }
  };
}
