using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// The level's camera object (objects file type "camera"), which the map keeps (Map.SetCamera).
	/// Its animations move the view: the view follows the offset they give it from where it was
	/// placed, such as the drift Map.StartDrift broadcasts behind a failed challenge's end screen.
	/// It is not drawn.
	/// </summary>
	public class CameraObj : GameObj
	{
		/// <summary>
		/// The animated offset the view has been moved by so far.
		/// </summary>
		private Vector2 m_offset;

		public static GameObj Create(ref TierIniFile aTier, ref TierIniFile.Entry anEntry, ref MapConfig aConfig)
		{
			EnvObject objDef = EnvObject.Find(anEntry.m_source);
			if (objDef == null)
			{
				return null;
			}
			MeshSprite sprite = new MeshSprite();
			Parent parent = Map.Instance().GetParent();
			sprite.SetParent(ref parent, 1.0f);
			sprite.SetPos(EnvObject.GetMapPos(anEntry.m_position, anEntry.IsFlipTierX(), aConfig));
			return new CameraObj(ref objDef, ref sprite, ref anEntry);
		}

		public CameraObj(ref EnvObject anObjDef, ref MeshSprite aSprite, ref TierIniFile.Entry anEntry) : base(GameObj.FLAGS_GLOBAL)
		{
			m_renderObj = aSprite;
			m_pos = aSprite.pos();
			SetStart(aSprite);
			m_offset = Vector2.Zero;

			GameObjAnim anim = GameObjAnim.Create(ref anObjDef, ref aSprite, ref anEntry);
			SetAnim(ref anim, false, false);

			GameObj me = this;
			Map.Fetch().SetCamera(ref me);
		}

		public override GameObj.Type GetType()
		{
			return Type.TYPE_CAMERA;
		}

		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			return false;
		}

		/// <summary>
		/// The camera has no bodies.
		/// </summary>
		public override void SetCollide(bool aSetting)
		{
		}

		public override void HandleCapture(ref MeshSprite aSprite, GameObj.CaptureProcess aMessage)
		{
		}

		/// <summary>
		/// Moves the view against the camera's move since the last update.
		/// </summary>
		public override void Update()
		{
			if (GetAnim() == null)
			{
				return;
			}
			MeshSprite sprite = (MeshSprite)m_renderObj;
			GameObj me = this;
			GetAnim().Update(ref me, ref sprite, false);
			m_pos = sprite.pos();
			Vector2 offset = m_pos - GetStart().m_pos;
			if (offset.X != m_offset.X || offset.Y != m_offset.Y)
			{
				Map.Fetch().Move(m_offset.X - offset.X, m_offset.Y - offset.Y);
				m_offset = offset;
			}
		}
	}
}
