/*
 * Adds coloured screen-space rectangles to the UI batch, using the first texture of the UI page as
 * the font texture so they share the text's shader and draw call.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Render
{
  public class Quad2D
  {
    public static void EngineCreation()
    {
    }

    public static void EngineReset()
    {
    }

    /// <summary>
    /// Texture coordinates in 256ths. Each corner lies within a quarter of a 1/256 step of the
    /// others, so the whole quad samples nearly a single texel, tinted by the vertex colour.
    /// </summary>
    static float[] uvs = { 193.5f / 256.0f, 37.5f / 256.0f, 193.75f / 256.0f, 37.5f / 256.0f, 193.5f / 256.0f, 37.75f / 256.0f, 193.75f / 256.0f, 37.75f / 256.0f };

    static Evteto.PSMTexture ingame_texture = null;

    public static void Add(Vector2 aTopLeft, Vector2 aBotRight, uint aColour)
    {
      // The texture is fetched from the UI page on first use and cached for later calls.
      if (ingame_texture == null)
        ingame_texture = Evteto.Globals.m_uiPage.GetTexture(0);
      Evteto.UiScreen.SetFontTexture(ingame_texture);
      //This is currently using UI shader
      Evteto.UiScreen.AddBatchVert(aTopLeft.X, aTopLeft.Y, uvs[0], uvs[1], aColour);
      Evteto.UiScreen.AddBatchVert(aBotRight.X, aTopLeft.Y, uvs[2], uvs[3], aColour);
      Evteto.UiScreen.AddBatchVert(aTopLeft.X, aBotRight.Y, uvs[4], uvs[5], aColour);
      Evteto.UiScreen.AddBatchVert(aBotRight.X, aBotRight.Y, uvs[6], uvs[7], aColour);
    }


    public static void DoRender(Evteto.Mat44 aMatrix, bool aTransparentFlag = false)
    {
    }
  }
}
