/*
 * Runs a bird sitting on a nest. On its first update it takes its single child as the nest, then
 * waits facing the monkey. It flies off, squawking, when hit, when it has no nest, or after 0.75
 * on the credits map. Every frame the object's animation, spline path and hierarchy move the
 * sprite before the state runs, and m_pos is then read back from the sprite. Flying off carries
 * the bird up and sideways until it leaves the screen, where it is disabled.
 */
using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto {

	public class CritterNestBird1Obj: GameObj {

		public enum STATE {
			STATE_NOWT,
			STATE_FIND_NEST,
			STATE_WAIT_HIT,
			STATE_FLY_OFF,
		};

		private CritterNestBird1Obj.STATE	m_state;
		private float						m_stateTime;
		private GameObjSpriteAnim 			m_spriteAnim;
		private bool						m_collide;
		private uint						m_sfxHandle;
		private GameObj						m_nest;
		private EnvObject.Anim				m_idleAnim;
		private EnvObject.Anim				m_flyAnim;

		/// <summary>
		/// Returns null when the entry's source has no definition or gives no sprite; otherwise it
		/// attaches the definition's animation to the bird's sprite.
		/// </summary>
		public static CritterNestBird1Obj Create(ref TierIniFile aTier, ref TierIniFile.Entry anEntry, ref MapConfig aConfig) {
			EnvObject obj_def = EnvObject.Find(anEntry.m_source);
			if (obj_def == null) {
				return null;
			}
			Render.MeshSprite sprite = obj_def.CreateSprite(anEntry, aConfig);
			if (sprite == null) {
				return null;
			}
			CritterNestBird1Obj nest_obj = new CritterNestBird1Obj(obj_def, sprite, anEntry, aConfig);
			Render.MeshSprite nest_sprite = (Render.MeshSprite)nest_obj.GetRenderObj();
			GameObjAnim obj_anim = GameObjAnim.Create(ref obj_def, ref nest_sprite, ref anEntry);
			nest_obj.SetAnim(ref obj_anim, obj_def.IsPropogateSet(), obj_def.IsPhysicsSet());
			return nest_obj;
		}

		public CritterNestBird1Obj(EnvObject anObjectDef, Render.MeshSprite aSprite, TierIniFile.Entry anEntry, MapConfig aConfig)  : base(GameObj.Flags.IGNORE_OBJECT_COLLIDE) {

			m_pos = aSprite.pos();
			m_renderObj = aSprite;
			SetStart(aSprite);

			m_sfxHandle = 0;

			// Add character object data
			m_spriteAnim = new GameObjSpriteAnim();
			m_spriteAnim.SetTexturePage(ref Globals.m_crittersPage);
			m_idleAnim = anObjectDef.FindImageAnim("idle");
			m_flyAnim = anObjectDef.FindImageAnim("fly");
			m_spriteAnim.Play(ref m_idleAnim, 512u);
			Render.TexturePage.Frame frame = m_spriteAnim.GetCurrentFrame();

			// Set size from vdef size * map scale + tier scale
			if (frame != null) {
				// Dividing the definition size in map units by the frame's original size gives the
				// scale. For example, a scaled size of 32 on a 64-pixel frame with an entry scale
				// of 2 gives 1. Without a frame, only the entry scale applies.
				Vector2 size = anObjectDef.GetSize() * Map.MAP_SCALE / frame.m_origSize;
				aSprite.SetScale(size * anEntry.m_scale);
			} else {
				aSprite.SetScale(new Vector2(anEntry.m_scale, anEntry.m_scale));
			}

			// Collision stuff
			GameObj localRef = this;
			m_bodies.Initialise(ref localRef, ref anEntry, aConfig.m_xOffset, aConfig.m_yOffset);
			m_rebound = new Rebound();
			m_rebound.Init(anObjectDef.GetReboundMax(), anObjectDef.GetReboundScale());

			SetState(CritterNestBird1Obj.STATE.STATE_FIND_NEST);

			// Track new instances
			Map map = Map.Fetch();
			map.TrackNewInstance(Map.TRACK_BIRDS);
		}

		public override void Update() {

			// Update anims
			Render.MeshSprite sprite = (Render.MeshSprite)GetRenderObj();
			m_spriteAnim.Update(ref sprite, UpdateTime());

			// Obj level collision
			if (GetAnim() != null) {
				GameObj gameObjRef = this;
				GetAnim().Update(ref gameObjRef, ref sprite, IsObjectHit());
			}
			// Obj level path
			if (GetSpline() != null) {
				GameObj gameObjRef = this;
				GameObjAnim animRef = GetAnim();
				GetSpline().Update(ref gameObjRef, ref sprite, IsObjectHit(), ref animRef);
			}
			// Any level changes
			UpdateHierarchy(sprite, m_bodies);

			// Internal stuff
			switch (m_state) {
				case CritterNestBird1Obj.STATE.STATE_FIND_NEST:	{ UpdateStateFindNest(); break; }
				case CritterNestBird1Obj.STATE.STATE_WAIT_HIT:	{ UpdateStateWaitHit(); break; }
				case CritterNestBird1Obj.STATE.STATE_FLY_OFF:	{ UpdateStateFlyOff(); break; }
			}
			// The animation and spline move the sprite, so m_pos is taken from it after the states
			// have run.
			m_pos = sprite.pos();

			ClearObjectHit();
		}

		public override GameObj.Type GetType() {
			return GameObj.Type.TYPE_CRITTER;
		}

		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal) {
			return false;
		}

		public override void SetCollide(bool aBoolean) {
		}

		public override void HandleCapture(ref Render.MeshSprite aSprite, GameObj.CaptureProcess aMessage) {

		}

		/// <summary>
		/// Entering FLY_OFF squawks once, swaps to the fly animation and turns collision off, so
		/// the bird cannot be hit again.
		/// </summary>
		private void SetState(CritterNestBird1Obj.STATE aNewState) {
			m_state = aNewState;
			m_stateTime = 0.0f;
			switch (m_state) {
				case CritterNestBird1Obj.STATE.STATE_FLY_OFF: {
					AudioData.PlayEffect(AudioData.Backend.m_critterBirdSquawk, false);

					m_spriteAnim.Flush();
					m_spriteAnim.Play(ref m_flyAnim, 512u);

					// No more collisions
					m_bodies.SetCollide(false);
					break;
				}
			}
		}

		/// <summary>
		/// Runs once. It enables collision and records a nest only when there is exactly one child;
		/// with no child or several, m_nest stays null and the bird flies off on the next update.
		/// </summary>
		private void UpdateStateFindNest() {
			m_bodies.SetCollide(true);

			m_nest = null;
			if (GetNumChildren() == 1) {
				m_nest = GetChild(0);
			}
			SetState(CritterNestBird1Obj.STATE.STATE_WAIT_HIT);
		}

		private void UpdateStateWaitHit() {
			FaceMonkey();
			// On the credits map the bird leaves by itself after waiting 0.75.
			if (Globals.m_creditsMapFlag == true) {
				m_stateTime += UpdateTime();
				if (m_stateTime > 0.75f) {
					m_nest = null;
				}
			}
			if (m_nest == null) {
				// With no nest, the object's collision animation is triggered as if the bird were
				// hit before it flies off.
				if (GetAnim() != null) {
					GameObj localRef = this;
					GetAnim().TriggerCollision(ref localRef, m_pos);
				}
				SetState(CritterNestBird1Obj.STATE.STATE_FLY_OFF);
			} else {
				if (IsObjectHit()) {
					SetState(CritterNestBird1Obj.STATE.STATE_FLY_OFF);
				}
			}
		}

		/// <summary>
		/// Each frame moves the bird 3 sideways and 1.4 upward, to the right unless it is
		/// X-flipped, with no scaling by frame time. A sprite that is no longer on screen loses its
		/// box and is disabled.
		/// </summary>
		private void UpdateStateFlyOff() {
			StartSound();
			Render.MeshSprite sprite = (Render.MeshSprite)m_renderObj;
			if (sprite.WasOnscreen() == false) {
				ClearBBox();
				Disable();
			}
			float flip = sprite.TestFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP)? -1.0f: 1.0f;
			m_pos += new Vector2(3.0f * flip, -1.4f);
			sprite.SetPos(m_pos);
		}

		private void FaceMonkey() {
			MonkeyObj monkey = MonkeyObj.Instance();
			if (monkey != null) {
				Render.MeshSprite sprite = (Render.MeshSprite)GetRenderObj();
				float diffX = m_pos.X - monkey.GetPos().X;
				// The ±5 unit dead zone stops the sprite from flickering when the bird is
				// directly above or below the monkey.
				if (diffX < -5.0f && sprite.TestFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP)) {
					sprite.ClearFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP);
					sprite.SetFlags((int)Render.MeshSprite.Flags.FLAG_UPDATE_MATRIX_LOCAL);
				} else if (diffX > 5.0f && !sprite.TestFlags((int)Render.MeshSprite.Flags.FLAG_XFLIP)) {
					sprite.SetFlags((int)Render.MeshSprite.Flags.FLAG_UPDATE_MATRIX_LOCAL|(int)Render.MeshSprite.Flags.FLAG_XFLIP);
				}
			}
		}

		private void StartSound() {
			m_sfxHandle = AudioData.PlayEffect(AudioData.Backend.m_critterBirdFlee, false);
		}

		private void StopSound() {
		}
	};
}
