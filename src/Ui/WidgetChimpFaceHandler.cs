/*
 * Animates a chimp face widget built from head, hands, eyes and torso parts. The constructor hangs
 * every sprite component off one shared render parent, and each message repositions that parent at
 * the head's rectangle, so scaling the parent squashes the whole face about one point. "updt"
 * messages advance blinking, swaying and an optional bounce, while "actv" restarts the bounce.
 */
using System;
using Sce.PlayStation.Core;

namespace Ui
{
	public class WidgetChimpFaceHandler: ObjectMessageHandler
	{
		public	const			int					COMPONENT_HEAD		= 0;
		public	const			int					COMPONENT_HANDS		= 1;
		public	const			int					COMPONENT_EYES1		= 2;
		public	const			int					COMPONENT_EYES2		= 3;
		public	const			int					COMPONENT_TORSO		= 4;
		public	const			int					NUM_COMPONENTS		= 5;

		private const	float	BLINK_TIME			= 2.5f;
		private const	float	BLINK_TIME2			= 3.0f;
		private const	float	BLINK_TIME3			= 3.3f;
		private const	float	BLINK_TIME4			= 3.6f;
		
		/// <summary>
		/// Indexed by the COMPONENT_ constants and filled by name in the constructor.
		/// </summary>
		private					UiObject.Component[]m_components		= new UiObject.Component[NUM_COMPONENTS];
		private					Render.Parent		m_chimpParent		= new Render.Parent();
		private					float				m_blinkTime;
		private					float				m_handsTime;
		private					float				m_bounceTime;

		//-----------------------------
		/**
		  *
		  *
		  */
		public WidgetChimpFaceHandler(UiObject aParent)
		{	
			m_blinkTime = 0.0f;
			m_handsTime = 0.0f;
			// Starts past the bounce length of 1, so no bounce plays until an "actv" message
			// resets it.
			m_bounceTime = 10.0f;

			m_components[COMPONENT_HEAD] = aParent.FindComponent("head");
			m_components[COMPONENT_HANDS] = aParent.FindComponent("hands");
			m_components[COMPONENT_EYES1] = aParent.FindComponent("eyes1");
			m_components[COMPONENT_EYES2] = aParent.FindComponent("eyes2");
			m_components[COMPONENT_TORSO] = aParent.FindComponent("torso");

			// Now set the parent transforms
			for (int i=0; i<aParent.GetNumComponents(); i++)
			{
				UiObject.Component	comp = aParent.GetComponent(i);
				if (comp.m_renderObj != null && comp.m_renderObj.GetType() == Render.RenderObj.TYPE_SPRITE)
				{
					Render.Sprite	spr = (Render.Sprite)comp.m_renderObj;
					spr.SetParent(m_chimpParent, 1.0f);
					// Shifts every sprite's origin down 28.5 units and zeroes its position, so the
					// sprites are placed only by the parent transform and share a low pivot.
					spr.SetOrigin(new Vector2(spr.xOrigin(), spr.yOrigin() + 28.5f));
					spr.SetPos(Vector2.Zero);
				}
			}
		}


		//-----------------------------
		/**
		  *
		  *
		  */
		public override void MessageHandler(UiObject aParent, string aMessage, MessageParam someMessageData)
		{
			switch (aMessage)
			{
				case "updt":
					Animate();
					Bounce();
					break;
				case "actv":
					m_bounceTime = 0.0f;
					break;
			}

			// The matrix
			Vector2	basePos = m_components[COMPONENT_HEAD].m_currentRect.m_min + new Vector2(23.5f, 57.0f);
			// The parent sits 23.5 across and 57 down from the head rectangle's minimum corner; it
			// is recomputed on every message, so it follows the head as the layout moves.
			m_chimpParent.m_matrix.SetPos(new Sce.PlayStation.Core.Vector4(basePos.X, basePos.Y, 0.0f, 1.0f));
			m_chimpParent.SetUpdated();
		}


		//-----------------------------
		/**
		  *
		  *
		  */
		private void Animate()
		{
			// Animate the eyes & hands
			m_blinkTime += Evteto.App.Manager.GetUpdateTime();

			// With these constants eyes1 hides after 3.0 s and eyes2 also hides from 3.3 s; at 3.6
			// s both reappear and the cycle restarts.
			if (m_blinkTime > BLINK_TIME && m_blinkTime > BLINK_TIME2)
			{
				m_components[COMPONENT_EYES1].Disable();
				if (m_blinkTime > BLINK_TIME3)
				{
					if (m_blinkTime < BLINK_TIME4)
						m_components[COMPONENT_EYES2].Disable();
					else
					{
						m_components[COMPONENT_EYES1].Enable();
						m_components[COMPONENT_EYES2].Enable();
						m_blinkTime = 0.0f;
					}
				}
			}

			// Sway speed grows with the blink timer: 0.5 at 0 s and 0.65 at 3 s.
			m_handsTime += Evteto.App.Manager.GetUpdateTime() * (0.5f + m_blinkTime*0.05f);
			Sce.PlayStation.Core.Vector2 v = new Sce.PlayStation.Core.Vector2(-0.6f, 0.0f);
			v.Rotate(m_handsTime * 360.0f);
			v.X = Evteto.Utils.LerpQuadratic(v.X) - 2;
			v.Y = Evteto.Utils.LerpQuadratic(v.Y) + 1;
			m_components[COMPONENT_HANDS].SetPos(v);
			
			// Head and eyes share one offset, so the eyes move with the head; the torso is pinned
			// at zero.
			v = new Sce.PlayStation.Core.Vector2(0.0f, 0.6f);
			v.Rotate(m_handsTime * 180.0f);
			v.X = Evteto.Utils.LerpQuadratic(System.Math.Abs(v.X));
			v.Y *= 0.3f;
			if (m_components[COMPONENT_HEAD].m_renderObj != null && m_components[COMPONENT_HEAD].m_renderObj.GetType() == Render.RenderObj.TYPE_SPRITE)
				((Render.Sprite)m_components[COMPONENT_HEAD].m_renderObj).SetPos(v);
			m_components[COMPONENT_EYES1].SetPos(v);
			m_components[COMPONENT_EYES2].SetPos(v);
			m_components[COMPONENT_TORSO].SetPos(Vector2.Zero);
		}


		//-----------------------------
		/**
		  *
		  *
		  */
		private void Bounce()
		{
			if (m_bounceTime < 1.0f)
			{
				// Each step is passed through Utils.Clamp together with 1/60 and 1/15 before it is
				// added to the timer.
				m_bounceTime += Evteto.Utils.Clamp(1.0f/60.0f, Evteto.App.Manager.GetUpdateTime(), 1.0f/15.0f);
				
				const	float	bounceTime = 0.3f;

				// For the first 0.3 s a squash peaks at 0.15 s with scale 1.3 wide by 0.6 tall;
				// the next 0.3 s gives a smaller 1.1 by 0.9; after that the scale stays at 1 until
				// the timer passes 1.
				if (m_bounceTime<bounceTime*1.0f)
				{		
					float		scaleF = (float)System.Math.Sin(m_bounceTime / bounceTime * (float)System.Math.PI);
					m_chimpParent.m_matrix.SetScale(1.0f + 0.3f*scaleF, 1.0f - 0.4f*scaleF, 1.0f);
				}
				else if (m_bounceTime < bounceTime*2.0f)
				{
					float		scaleF = (float)System.Math.Sin((m_bounceTime-bounceTime) / bounceTime * (float)System.Math.PI);
					m_chimpParent.m_matrix.SetScale(1.0f + 0.1f*scaleF, 1.0f - 0.1f*scaleF, 1.0f);
				}
				else
					m_chimpParent.m_matrix.SetScale(1.0f, 1.0f, 1.0f);
			}
		}


		//-----------------------------
		/**
		  *
		  *
		  */
		public static ObjectMessageHandler Install(UiObject aParent)
		{
			return new WidgetChimpFaceHandler(aParent);
		}
	}
}
