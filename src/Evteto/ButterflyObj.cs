using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
	/// <summary>
	/// Butterflies gained by opening flowers (MonkeyObj.AddButterfly) and at the end of the
	/// credits: each flutters round the monkey for the rest of the level. They are global
	/// objects, updated wherever the view is; GameObjManager.Destroy destroys them all.
	/// </summary>
	public class ButterflyObj : GameObj
	{
		/// <summary>
		/// Seconds each wing frame shows.
		/// </summary>
		private const float FLAP_TIME = 0.1f;

		private static List<ButterflyObj> s_butterflies = new List<ButterflyObj>();

		private TexturePage.Frame[] m_frames = new TexturePage.Frame[2];
		private float m_time;
		private float m_phase;
		private float m_radius;
		private float m_speed;

		/// <summary>
		/// aCount new butterflies round the monkey.
		/// </summary>
		public static void Gain(int aCount)
		{
			for (int i = 0; i < aCount; i++)
			{
				ButterflyObj butterfly = new ButterflyObj();
				s_butterflies.Add(butterfly);
				Globals.m_gameObjManager.AddToGlobalList(butterfly);
			}
		}

		public static void DestroyAll()
		{
			for (int i = 0; i < s_butterflies.Count; i++)
			{
				s_butterflies[i].Destroy();
			}
			s_butterflies.Clear();
		}

		/// <summary>
		/// Each flies its own loop (radius, speed and start along it at random).
		/// </summary>
		private ButterflyObj() : base(GameObj.FLAGS_DRAW)
		{
			m_frames[0] = Globals.m_crittersPage.FindFrame("butterfly1");
			m_frames[1] = Globals.m_crittersPage.FindFrame("butterfly2");
			m_phase = Random.Float(2.0f * (float)Math.PI);
			m_radius = Random.Float(20.0f, 50.0f);
			m_speed = Random.Float(1.0f, 3.0f);

			MeshSprite sprite = new MeshSprite();
			Parent parent = Map.Instance().GetParent();
			sprite.SetParent(ref parent, 1.0f);
			sprite.SetFrame(m_frames[0]);
			sprite.SetDepth(-2.0f);
			m_renderObj = sprite;
			Flutter();
		}

		public override GameObj.Type GetType()
		{
			return Type.TYPE_IGNORE;
		}

		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			return false;
		}

		/// <summary>
		/// A butterfly has no bodies.
		/// </summary>
		public override void SetCollide(bool aSetting)
		{
		}

		public override void HandleCapture(ref MeshSprite aSprite, CaptureProcess aMessage)
		{
		}

		public override void Update()
		{
			m_time += UpdateTime();
			Flutter();
		}

		/// <summary>
		/// A figure of eight above the monkey, flapping its wings.
		/// </summary>
		private void Flutter()
		{
			MonkeyObj monkey = MonkeyObj.Instance();
			if (monkey == null)
			{
				return;
			}
			float angle = m_phase + m_time * m_speed;
			m_pos = monkey.GetPos() + new Vector2((float)Math.Cos(angle) * m_radius, ((float)Math.Sin(2.0f * angle) * 0.5f - 1.0f) * m_radius);
			MeshSprite sprite = (MeshSprite)m_renderObj;
			sprite.SetPos(m_pos);
			sprite.SetAnimFrame(m_frames[(int)(m_time / FLAP_TIME) % 2]);
		}
	}
}
