/*
 * Full-screen fade overlay, shared through the one instance returned by Global(). A fade is stored
 * as a start alpha, an end alpha and the inverse of its duration; Update adds up elapsed time and
 * interpolates alpha linearly, holding it at the end value once time runs out. While alpha is
 * above zero it draws a screen-sized black quad and then draws the UI text again. While a bonus is
 * active it draws only once alpha reaches 0.9. Set fixes alpha at a value with no animation.
 */
using Sce.PlayStation.Core;

namespace Evteto
{
  public class Fade : Render.RenderObj
  {
    // Singleton instance
    static Fade s_globalInstance = new Fade();
    public static Fade Global()
    {
      return s_globalInstance;
    }

    /// <summary>
    /// Current opacity, from 0 to 1; IsOn and rendering both test it against 0.
    /// </summary>
    float m_alpha;
    uint m_colour;
    float m_time;
    /// <summary>
    /// Kept as a reciprocal so Update can multiply by it; a value of 0 freezes the fade.
    /// </summary>
    float m_invDuration;

    float m_start;
    float m_end;

    bool m_enable;

    //===============================================================================================
    public override void Enable(bool aFlag) { m_enable = aFlag; }
    public override int GetType() { return TYPE_USER; }
    public override void Dispose()
    {
    }

    //===============================================================================================
    public bool IsFading()
    {
      // A 2 s fade with 1 s elapsed gives 0.5, so it is still fading.
      return (m_time * m_invDuration) < 1.0f;
    }

    //===============================================================================================
    public bool IsOn()
    {
      return m_alpha > 0.0f;
    }

    //===============================================================================================
    public void FadeUp(float aTime, uint aColour = 0, float aStartAlpha = 1.0f, float anEndAlpha = 0.0f)
    {
      StartFade(aTime, aColour, aStartAlpha, anEndAlpha);
    }

    //===============================================================================================
    public void FadeDown(float aTime, uint aColour = 0, float aStartAlpha = 0.0f, float anEndAlpha = 1.0f)
    {
      StartFade(aTime, aColour, aStartAlpha, anEndAlpha);
    }

    //===============================================================================================
    public void Clear(float aTime, uint aColour = 0)
    {
      // Fades from whatever alpha is current down to 0.
      StartFade(aTime, aColour, m_alpha, 0.0f);
    }

    //===============================================================================================
    public Fade()
    {
      // Construction
      m_alpha = 0;
      m_colour = 0;
      // Starts out in a finished state: time times inverse duration is 1, so IsFading is false,
      // and alpha 0 draws nothing.
      m_time = 1.0f;
      m_invDuration = 1.0f;
      m_start = 0;
      m_end = 0;
      m_enable = true;
    }

    //===============================================================================================
    public override bool IsVisible()
    {
      return m_enable && (m_alpha > 0.0f);
    }

    //===============================================================================================
    public override void DoRender()
    {
      if (m_enable && m_alpha > 0.0f)
      {
        // While a bonus is active, fainter overlays are skipped, so only nearly opaque fades are
        // drawn.
        if (!Bonus.IsActive() || m_alpha >= 0.9f)
        {
          // Render quad
          Render.Quad2D.DoRender(Mat44.Identity());
          float w = StartConfig.s_render.m_width;
          float h = StartConfig.s_render.m_height;
          // Covers from 0,0 to the render width and height. Alpha becomes a byte by truncation, so
          // 0.5 gives 127.
          Render.Quad2D.Add(new Vector2(0,0), new Vector2(w,h), Utils.MAKE_RGBA(0, 0, 0, (uint)( m_alpha * 255f )));
          Render.Quad2D.DoRender(Mat44.Identity(), true);
          // Text is drawn again after the quad, so UI text stays visible over the fade.
          UiScreen.RenderAllText();
        }
      }
    }

    //===============================================================================================
    public override void GetBbox(out Box2f anArea)
    {
      anArea = new Box2f();
      anArea.m_min = new Vector2(float.MinValue, float.MinValue);
      anArea.m_max = new Vector2(float.MaxValue, float.MaxValue);
    }

    //===============================================================================================
    public override void GetBbox(out Box3f anArea)
    {
      anArea = new Box3f();
      anArea.m_min = new Vector3(float.MinValue, float.MinValue, float.MinValue);
      anArea.m_max = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
    }

    //===============================================================================================
    public override float GetDepth()
    {
      return float.MaxValue;
    }
    //===============================================================================================
    public override uint GetDepthSortId()
    {
      return 0;
    }

    //===============================================================================================
    public void Set(float anAlpha)
    {
      // With the inverse duration set to 0, Update leaves this alpha untouched until the next
      // StartFade.
      m_alpha = anAlpha;
      m_start = 0f;
      m_end = 1f;
      m_invDuration = 0f;
      m_time = 0f;
    }

    //===============================================================================================
    public void SetColour(uint aColour)
    {
      m_colour = aColour;
    }

    //===============================================================================================
    public void StartFade(float aTime, uint aColour, float aStartAlpha, float anEndAlpha)
    {
      m_alpha = aStartAlpha;
      m_start = aStartAlpha;
      m_end = anEndAlpha;
      // A zero time makes the inverse infinite, so the first positive Update jumps straight to the
      // end alpha.
      m_invDuration = 1.0f / aTime;
      m_colour = aColour;
      m_time = 0;
    }

    //===============================================================================================
    public void Update(float aTimeStep)
    {
      // Skipped for non-positive steps and while the inverse duration is 0 after Set.
      if (aTimeStep > 0 && m_invDuration > 0)
      {
        m_time += aTimeStep;
        float t = m_time * m_invDuration;
        // A fade from 0 to 1 over 1 s with 0.25 s elapsed gives 0.25; after the end it holds at
        // the end value.
        m_alpha = Utils.Lerp(m_start, m_end, System.Math.Min(t ,1.0f));
      }
    }
  }
}
