/*
 * UI component that shows the aiming pointer for a launch, plus a separate overlay for the last
 * aim. Aim switches on aiming mode and passes position, direction and an optional length to the
 * pointer overlay, whose angle and power are read back through GetAngle and GetPower. StopAiming
 * and Clear both leave aiming mode but call different overlay methods; while not aiming, Update
 * fades the pointer out and advances the last-aim overlay. DoRender draws each overlay only when
 * it reports itself visible, last-aim first, so the live pointer is drawn over it.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

//=================================================================================================
//=================================================================================================

namespace Evteto
{
  //===============================================================================================
  public class LaunchPointer : GameUi.Component
  {
    PointerOverlay      m_overlay;
    PointerLastOverlay  m_lastAimOverlay;
    bool                m_aiming;
    public override uint GetName() { return (uint)("lpnt").GetHashCode(); }
    public static uint GetID() { return (uint)("lpnt").GetHashCode(); }

    //===============================================================================================
    static private float CalcAlpha(float anAngleDiv360,float aTargetAngleDiv360)
    {
      //this does a 360 wrap around
      float zeroOnePointFive = System.Math.Abs(anAngleDiv360-aTargetAngleDiv360); 
      if (zeroOnePointFive>=0.5f) 
        zeroOnePointFive=1.0f-zeroOnePointFive;
      zeroOnePointFive*=2*Globals.m_compassFadeScale;
      return Utils.Clamp(0.0f,1.0f-zeroOnePointFive,1.0f);
    }
    //===============================================================================================
    public LaunchPointer( GameUi aParent ) : base(aParent)
    {
      m_aiming = false;
      m_overlay = new PointerOverlay();
      m_lastAimOverlay = new PointerLastOverlay();
    }

    //===============================================================================================
    public override void Dispose()
    {
      m_overlay.Dispose();
      m_lastAimOverlay.Dispose();
    }

    //===============================================================================================
    public override void Update()
    {
      // Only runs while not aiming; during aiming both overlays stay as Aim last set them.
      if (!m_aiming)
      {
        m_overlay.FadeDown();
        m_lastAimOverlay.Update();
      }      
    }

    //===============================================================================================
    public override void DoRender()
    {
      //pointers
      if (m_lastAimOverlay.IsVisible())
        m_lastAimOverlay.DoRender();

      //pointers
      if (m_overlay.IsVisible())
      {
        m_overlay.DoRender();
      }
    }
	   
    //===============================================================================================
    public override void AddToScene( ref Render.Scene aScene  )
    {
    }
    
	//===============================================================================================
	public float GetAngle()
	{
	  return m_overlay.GetAngle();
	}
	
	
	//===============================================================================================
	public float GetPower()
	{
	  return m_overlay.GetPower();
	}

	//===============================================================================================
	public bool IsAiming()
	{
	  return m_aiming;
	}

    //===============================================================================================
    public void StopAiming()
    {
      m_aiming = false;
      m_overlay.StopAiming();
    }


    //===============================================================================================
    public void Clear()
    {
      m_aiming = false;
      // Cancels the overlay's aim rather than stopping it as StopAiming does; both drop aiming
      // mode.
      m_overlay.CancelAiming();
    }


    //===============================================================================================
    public void Aim( Vector2 aPos, Vector2 aDir, float aLength )
    {
      m_aiming = true;

      m_overlay.Aim(aPos, aDir, aLength);
    }

    //===============================================================================================
    public void LastAim(Sce.PlayStation.Core.Vector2 aPos,Sce.PlayStation.Core.Vector2 aDir,float aLength)
    {
      // Updates the last-aim overlay directly, whether or not aiming is in progress.
      m_lastAimOverlay.Update(aPos,aDir,aLength);
    }

    //===============================================================================================
    /// <summary>
    /// The launch preview item: the flight's path, as points on the screen, shown with the pointer
    /// until the aim ends.
    /// </summary>
    public void Preview( Vector2[] somePoints )
    {
      m_overlay.Preview(somePoints);
    }

    //===============================================================================================
    public void Aim( Vector2 aPos, Vector2 aDir )
    {
      m_aiming = true;

      // Same as the three-argument Aim, but no length is passed.
      m_overlay.Aim(aPos,aDir);
    }
  }
}
