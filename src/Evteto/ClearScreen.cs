/*
 * Draws an iris transition: a solid-colour ring centred on m_pos, running from an inner circle
 * whose radius scales with m_size out to an outer circle large enough to pass every screen corner.
 * Each frame the ring is rebuilt into one of two static vertex buffers shared by all instances,
 * alternating between them, and drawn as a single triangle strip with the position-only shader.
 * Once the size reaches 1 the object stops drawing and reports itself invisible. Other code drives
 * it through SetSize, SetPos and SetColour, as the end-of-level zoom does.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
namespace Evteto
{
  public class ClearScreen : Render.RenderObj
  {
    /// <summary>
    /// Capacity of each static buffer. The ring only uses 41 vertex pairs, which is 82 vertices,
    /// well inside 200.
    /// </summary>
    const int NUM_VERTS = 100*2;

    /// <summary>
    /// Makes sure the two shared buffers and their arrays are created only once, on the first
    /// construction, whatever the number of instances.
    /// </summary>
    static bool s_initialised = false;
    static VertexBuffer s_vertexBuffer0  = null;
    static VertexBuffer s_vertexBuffer1  = null;
    static float[] s_verts0;
    static float[] s_verts1;

    int m_index;
    float m_size;
    Vector2 m_pos;
    uint m_colour;
    bool m_enable;

    //===============================================================================================
    public override void Enable(bool aFlag) { m_enable = aFlag; }
    public override int GetType() { return TYPE_USER; }
    public override void Dispose()
    {
      
    }


    //===============================================================================================
    static void Initialise()
    {
      if (!s_initialised)
      {
        s_initialised = true;
        // Each buffer holds NUM_VERTS two-float positions, and the two None streams add 0 bytes to
        // the tracker's tally.
        s_vertexBuffer0 = AllocationTracker.CreateVertexBuffer(NUM_VERTS, VertexFormat.Float2, VertexFormat.None, VertexFormat.None);
        s_vertexBuffer1 = AllocationTracker.CreateVertexBuffer(NUM_VERTS, VertexFormat.Float2, VertexFormat.None, VertexFormat.None);
        // CPU-side staging array for each buffer, holding an x and a y per vertex.
        s_verts0 = new float[NUM_VERTS * 2];
        s_verts1 = new float[NUM_VERTS * 2];
      }
    }

    //===============================================================================================
    public ClearScreen()
    {
      m_index = 0;
      m_size = 0.0f;
      // Defaults to the centre of the screen until SetPos moves it.
      m_pos = new Vector2(StartConfig.s_render.m_width * 0.5f, StartConfig.s_render.m_height * 0.5f);
      m_colour = Utils.BLACK;
      Initialise();
    }

    //===============================================================================================
    public override bool IsVisible()
    {
      // A size of 1 or more means the hole covers everything, so there is nothing to draw.
      return (m_size < 1.0f);
    }

    //===============================================================================================
    public override void DoRender()
    {
      if (m_size < 1.0f)
      {
        // Flip between vertex buffers
        m_index++;
        // Odd frames use buffer 1 and even frames use buffer 0, so the buffer written this frame
        // is never the one submitted on the previous frame.
        VertexBuffer vertexBuffer = (m_index & 1) != 0 ? s_vertexBuffer1 : s_vertexBuffer0;
        float[] vert_data = (m_index & 1) != 0 ? s_verts1 : s_verts0;
        
        float w = StartConfig.s_render.m_width;
        float h = StartConfig.s_render.m_height;
        // Twice the distance from the centre to the farthest screen edge, so the outer circle
        // always reaches past every corner. For example, centre (100,100) on a 960x544 screen
        // gives max(860,444)*2 = 1720.
        float maxDist = System.Math.Max(System.Math.Max(m_pos.X,w-m_pos.X),System.Math.Max(m_pos.Y,h-m_pos.Y)) * 2.0f;
        // At size 0.2 the hole's radius is a fifth of that distance, and at 0 the ring becomes a
        // solid disc.
        float innerRad = maxDist * m_size;
        float outerRad = maxDist;

        float NOFPOINTS=40.0f;

        float angleInc=(6.2831855f)/NOFPOINTS;
        
        // 41 positions round the circle, so the last one lands back on a full turn and closes the
        // ring.
        int l_noFVertsToRender = ((int)(NOFPOINTS)+1);
		    // A strip of 82 vertices makes 80 triangles.
		    int l_noOfPrims =  l_noFVertsToRender*2-2;

        float l_angle=0.0f;

        int l_vertIndex=0;
        
        // Each step writes an inner point and then an outer point at the same angle, interleaving
        // them in the order the strip needs.
        for (int i=0;i<l_noFVertsToRender;++i)
        {
          //small vertex
          Vector2 l_start = m_pos+new Vector2((float)System.Math.Cos(l_angle),(float)System.Math.Sin(l_angle))*innerRad;
          Vector2 l_start2 = m_pos+new Vector2((float)System.Math.Cos(l_angle),(float)System.Math.Sin(l_angle))*outerRad;
          l_angle+=angleInc;
      
          if (angleInc>=6.2831855f)
          {
              l_angle=0.0f;
          }
      
          
          vert_data[l_vertIndex] = l_start.X;
          vert_data[l_vertIndex+1] = l_start.Y;
          l_vertIndex+=2;
          vert_data[l_vertIndex] = l_start2.X;
          vert_data[l_vertIndex+1] = l_start2.Y;
          l_vertIndex+=2;
        }

        vertexBuffer.SetVertices(0, vert_data);

        Globals.RenderEngine().SetShader( Render.Shader.SIMPLE_SHADER_POSF2 );
        Globals.RenderEngine().SetConstant( Render.ShaderConstant.CONSTANT_COLOUR, m_colour );
        Globals.RenderEngine().SetBlend( Render.Blend.BLEND_NONE );
        Globals.RenderEngine().SetTransformMatrix( Mat44.Identity() ); 
        // Drawn with no blending and an identity transform, so the computed positions are
        // submitted untransformed.
        Globals.RenderEngine().Render( Render.PrimType.PRIM_TRIANGLE_STRIP, vertexBuffer, l_noOfPrims, 0 );
      }
    }
    
    //===============================================================================================
    public override void GetBbox(out Box2f anArea)
    {
      anArea = new Box2f();
      // An unbounded box, so no bounds test will exclude this full-screen effect.
      anArea.m_min = new Vector2(float.MinValue, float.MinValue);
      anArea.m_max = new Vector2(float.MaxValue, float.MaxValue);
    }

    //===============================================================================================
    public override void GetBbox( out Box3f anArea )
    {
      anArea = new Box3f();
      anArea.m_min = new Vector3(float.MinValue, float.MinValue, float.MinValue);
      anArea.m_max = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    }

    //===============================================================================================
    public override float GetDepth()
    {
      return 0.0f;
    }
    //===============================================================================================
    public override uint GetDepthSortId()
    {
      return 0;
    }

    //===============================================================================================
    public void SetSize(float aSize)
    {
      // Clamped to at most 1, so IsVisible turns off exactly at 1; there is no lower clamp.
      m_size = System.Math.Min(aSize, 1.0f);
    }

    //===============================================================================================
    public float GetSize()
    {
      return m_size;
    }

    //===============================================================================================
    public void SetPos(Vector2 aPos)
    {
      m_pos = aPos;
    }

    //===============================================================================================
    public void SetColour(uint aColour)
    {
      m_colour = aColour;
    }

  }
}
