using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// The animations of one game object, from its definition's anim lines. Each animation
	/// waits for its trigger: constant ones run from the start, collide ones start when the
	/// object is touched at least at their threshold speed, manual ones on Trigger, broadcast
	/// ones when their name is broadcast to the object. A running animation steps through its
	/// frames (each lasting its duration): an image animation shows each frame's image, a
	/// position, rotation or scale animation moves from each frame's value to the next's by its
	/// lerp, a trigger animation broadcasts each frame's message to its targets. At the end it
	/// loops, holds its last frame, or stops and gives up its values. Update applies the sum to
	/// the sprite, relative to the pose the object was placed with.
	/// </summary>
	public class GameObjAnim
	{
		/// <summary>
		/// What fired a trigger.
		/// </summary>
		public enum Statement
		{
			USER
		}

		/// <summary>
		/// The animated values at the current time: an offset from the start position, an angle
		/// added to the start rotation (degrees), a factor on the start scale.
		/// </summary>
		public class Status
		{
			public Vector2 m_pos;
			public float m_rotation;
			public Vector2 m_scale;
		}

		/// <summary>
		/// One animation of the definition and where it is in its play.
		/// </summary>
		private class Track
		{
			public EnvObject.Anim m_anim;
			public bool m_running;
			/// <summary>
			/// Ended on its last frame and keeps its values (ANIM_LOOP_HOLD).
			/// </summary>
			public bool m_held;
			public float m_time;
			/// <summary>
			/// Seconds to wait after a start, and the rate time runs at (entry animtweak lines).
			/// </summary>
			public float m_delay;
			public float m_wait;
			public float m_speed;
			/// <summary>
			/// How far it moves compared with the values given (the hit's speed times the
			/// animation's inheritForce, or 1).
			/// </summary>
			public float m_force;
			public int m_frame;
			public float[] m_durations;
		}

		private EnvObject m_def;
		private Track[] m_tracks;
		private Status m_status = new Status();
		private Vector2 m_hitPos;
		private float m_hitVelocity;
		private bool m_touched;
		private bool m_collidePending;
		private bool m_userTriggered;
		private bool m_userPending;
		private List<string> m_messages = new List<string>();
		private List<string> m_received = new List<string>();
		private bool m_movesPos;
		private bool m_movesRotation;
		private bool m_movesScale;

		/// <summary>
		/// Null when the definition has no animations.
		/// </summary>
		public static GameObjAnim Create(ref EnvObject anObjDef, ref MeshSprite aSprite, ref TierIniFile.Entry anEntry)
		{
			if (anObjDef.GetNumAnims() == 0)
			{
				return null;
			}
			return new GameObjAnim(anObjDef, anEntry);
		}

		private GameObjAnim(EnvObject anObjDef, TierIniFile.Entry anEntry)
		{
			m_def = anObjDef;
			m_status.m_scale = Vector2.One;
			m_tracks = new Track[anObjDef.GetNumAnims()];
			for (uint i = 0; i < anObjDef.GetNumAnims(); i++)
			{
				Track track = new Track();
				track.m_anim = anObjDef.GetAnim(i);
				track.m_speed = 1.0f;
				track.m_durations = new float[track.m_anim.m_frameCount];
				for (int j = 0; j < track.m_anim.m_frameCount; j++)
				{
					track.m_durations[j] = track.m_anim.GetFrame(j).m_durationF;
				}
				// A tweak names the animations it changes by their trigger word.
				for (int j = 0; j < anEntry.m_numTweaks; j++)
				{
					TierIniFile.Tweak tweak = anEntry.m_tweaks[j];
					if (tweak != null && tweak.m_name == track.m_anim.m_broadcast)
					{
						track.m_delay = tweak.m_delay / Globals.m_animTickFps;
						if (tweak.m_scale > 0.0f)
						{
							track.m_speed = tweak.m_scale;
						}
					}
				}
				m_tracks[i] = track;
				if (IsTrigger(track, ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_CONSTANT))
				{
					Start(track, 1.0f);
				}
			}
		}

		private static bool IsTrigger(Track aTrack, ObjectsIniFile.ObjectFlags aTrigger)
		{
			return (aTrack.m_anim.m_flags & (uint)aTrigger) != 0;
		}

		private static void Start(Track aTrack, float aForce)
		{
			aTrack.m_running = true;
			aTrack.m_held = false;
			aTrack.m_time = 0.0f;
			aTrack.m_wait = aTrack.m_delay;
			aTrack.m_force = aForce;
			aTrack.m_frame = -1;
		}

		/// <summary>
		/// Starts the animations of aTrigger that are not running and whose threshold aSpeed
		/// reaches; forced, all of them, at their own size.
		/// </summary>
		private void StartBySpeed(ObjectsIniFile.ObjectFlags aTrigger, float aSpeed, bool aForced)
		{
			for (int i = 0; i < m_tracks.Length; i++)
			{
				Track track = m_tracks[i];
				if (IsTrigger(track, aTrigger) && !track.m_running && (aForced || aSpeed >= track.m_anim.m_threshold))
				{
					Start(track, (!aForced && track.m_anim.m_inheritForce > 0.0f) ? aSpeed * track.m_anim.m_inheritForce : 1.0f);
				}
			}
		}

		public Status GetStatus()
		{
			return m_status;
		}

		/// <summary>
		/// True while an animation started by a trigger (not a constant one) runs.
		/// </summary>
		public bool IsTriggerActive()
		{
			for (int i = 0; i < m_tracks.Length; i++)
			{
				if (m_tracks[i].m_running && !IsTrigger(m_tracks[i], ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_CONSTANT))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Where and how fast the object was hit; a touch at the next Update starts the collide
		/// animations whose threshold aVelocity reaches.
		/// </summary>
		public void SetPos(Vector2 aPos, float aVelocity)
		{
			m_hitPos = aPos;
			m_hitVelocity = aVelocity;
		}

		/// <summary>
		/// Advances the animations by the object's update time and moves aSprite.
		/// </summary>
		public void Update(ref GameObj anObj, ref MeshSprite aSprite, bool aTouching)
		{
			float time = anObj.UpdateTime();

			// The triggers gathered since the last update belong to this one; the object's
			// spline reads them after this.
			List<string> messages = m_messages;
			m_messages = m_received;
			m_received = messages;
			m_received.Clear();
			m_userTriggered = m_userPending;
			m_userPending = false;
			m_touched = aTouching || m_collidePending;
			m_collidePending = false;
			if (aTouching)
			{
				StartBySpeed(ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_COLLIDE, m_hitVelocity, false);
			}

			m_status.m_pos = Vector2.Zero;
			m_status.m_rotation = 0.0f;
			m_status.m_scale = Vector2.One;
			bool movesPos = false;
			bool movesRotation = false;
			bool movesScale = false;

			for (int i = 0; i < m_tracks.Length; i++)
			{
				Track track = m_tracks[i];
				if (!track.m_running && !track.m_held)
				{
					continue;
				}
				if (track.m_running)
				{
					if (track.m_wait > 0.0f)
					{
						track.m_wait -= time;
						continue;
					}
					track.m_time += time * track.m_speed;
				}

				EnvObject.Anim anim = track.m_anim;
				int frame;
				float frac;
				bool ended;
				Sample(anim.m_flags, anim.m_frameCount, track.m_durations, track.m_time, out frame, out frac, out ended);
				if (frame < 0)
				{
					track.m_running = false;
					continue;
				}
				if (ended && track.m_running)
				{
					track.m_running = false;
					track.m_held = (anim.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_LOOP_HOLD) != 0;
				}

				// An animation that has just ended without holding gives no value any more.
				bool active = track.m_running || track.m_held;
				Vector3 value = Value(anim, frame, frac, ended);
				switch ((ObjectsIniFile.ObjectFlags)(anim.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TYPE_BITS))
				{
				case ObjectsIniFile.ObjectFlags.ANIM_TYPE_IMAGES:
					if (frame != track.m_frame)
					{
						TexturePage.Frame image = Map.FindFrame(anim.GetFrame(frame).m_textureFolder, anim.GetFrame(frame).m_textureName);
						if (image != null)
						{
							aSprite.SetAnimFrame(image);
						}
					}
					break;
				case ObjectsIniFile.ObjectFlags.ANIM_TYPE_TRIGGER:
					// Every frame reached since the last update sends its message.
					for (int f = track.m_frame; f != frame; )
					{
						f = (f + 1) % anim.m_frameCount;
						Send(anObj, anim.GetFrame(f));
					}
					break;
				case ObjectsIniFile.ObjectFlags.ANIM_TYPE_POSITION:
					if (active)
					{
						Vector2 offset = new Vector2(value.X, value.Y) * (Map.MAP_SCALE * track.m_force);
						if ((anim.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_INHERIT_ANGLE) != 0)
						{
							offset = offset.Rotate(Utils.DegreesToRadians(anObj.GetStart().m_rotation));
						}
						m_status.m_pos = m_status.m_pos + offset;
						movesPos = true;
					}
					break;
				case ObjectsIniFile.ObjectFlags.ANIM_TYPE_ROTATION:
					if (active)
					{
						m_status.m_rotation += value.Z * track.m_force;
						movesRotation = true;
					}
					break;
				case ObjectsIniFile.ObjectFlags.ANIM_TYPE_SCALE:
					if (active)
					{
						m_status.m_scale = m_status.m_scale * (Vector2.One + (new Vector2(value.X, value.Y) - Vector2.One) * track.m_force);
						movesScale = true;
					}
					break;
				}
				track.m_frame = frame;
			}

			// A value no animation gives any more goes back to the start pose once.
			GameObj.StartInfo start = anObj.GetStart();
			if (movesPos || m_movesPos)
			{
				aSprite.SetPos(start.m_pos + m_status.m_pos);
			}
			if (movesRotation || m_movesRotation)
			{
				aSprite.SetRotation(start.m_rotation + m_status.m_rotation);
			}
			if (movesScale || m_movesScale)
			{
				aSprite.SetScale(start.m_scale * m_status.m_scale);
			}
			m_movesPos = movesPos;
			m_movesRotation = movesRotation;
			m_movesScale = movesScale;
		}

		/// <summary>
		/// Where aTime falls in frames of the given durations: the frame and the fraction of it
		/// gone by. A looping play (ANIM_LOOP_LOOP in someFlags) wraps; any other ends after the
		/// last frame's duration (anEnded), on the last frame. No frames gives frame -1.
		/// </summary>
		public static void Sample(uint someFlags, int aFrameCount, float[] someDurations, float aTime, out int aFrame, out float aFrac, out bool anEnded)
		{
			aFrame = aFrameCount - 1;
			aFrac = 0.0f;
			anEnded = false;
			if (aFrameCount == 0)
			{
				return;
			}
			float total = 0.0f;
			for (int i = 0; i < aFrameCount; i++)
			{
				total += someDurations[i];
			}
			bool loop = (someFlags & (uint)ObjectsIniFile.ObjectFlags.ANIM_LOOP_LOOP) != 0;
			if (total <= 0.0f || (!loop && aTime >= total))
			{
				anEnded = !loop;
				return;
			}
			if (loop)
			{
				aTime = aTime - (float)Math.Floor(aTime / total) * total;
			}
			float frameStart = 0.0f;
			for (int i = 0; i < aFrameCount; i++)
			{
				if (aTime < frameStart + someDurations[i])
				{
					aFrame = i;
					aFrac = (someDurations[i] > 0.0f) ? (aTime - frameStart) / someDurations[i] : 0.0f;
					return;
				}
				frameStart += someDurations[i];
			}
		}

		/// <summary>
		/// The eased fraction for aSegment: no lerp bits hold the value (step), sine eases out,
		/// the smooth bits ease in and/or out on odd or even segments, else linear.
		/// </summary>
		public static float Ease(uint someFlags, int aSegment, float aFrac)
		{
			if ((someFlags & (uint)ObjectsIniFile.ObjectFlags.ANIM_LERP_FLAGS) == 0)
			{
				return 0.0f;
			}
			if ((someFlags & (uint)ObjectsIniFile.ObjectFlags.ANIM_LERP_SINE) != 0)
			{
				return Utils.LerpSine(aFrac);
			}
			bool odd = (aSegment & 1) != 0;
			bool easeIn = (someFlags & (uint)(odd ? ObjectsIniFile.ObjectFlags.ANIM_LERP_SMOOTH_IN_ODD : ObjectsIniFile.ObjectFlags.ANIM_LERP_SMOOTH_IN_EVEN)) != 0;
			bool easeOut = (someFlags & (uint)(odd ? ObjectsIniFile.ObjectFlags.ANIM_LERP_SMOOTH_OUT_ODD : ObjectsIniFile.ObjectFlags.ANIM_LERP_SMOOTH_OUT_EVEN)) != 0;
			if (easeIn && easeOut)
			{
				return Utils.LerpQuadratic(aFrac);
			}
			if (easeIn)
			{
				return Utils.LerpQuadraticIn(aFrac);
			}
			if (easeOut)
			{
				return Utils.LerpQuadraticOut(aFrac);
			}
			return aFrac;
		}

		/// <summary>
		/// The value during aFrame: from its value towards the next frame's (the first's when
		/// looping); the last frame of a play that does not loop keeps its value.
		/// </summary>
		private static Vector3 Value(EnvObject.Anim anAnim, int aFrame, float aFrac, bool anEnded)
		{
			Vector3 from = anAnim.GetFrame(aFrame).m_vec;
			int next = aFrame + 1;
			if (next == anAnim.m_frameCount)
			{
				if (anEnded || (anAnim.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_LOOP_LOOP) == 0)
				{
					return from;
				}
				next = 0;
			}
			Vector3 to = anAnim.GetFrame(next).m_vec;
			float t = Ease(anAnim.m_flags, aFrame, aFrac);
			return new Vector3(from.X + (to.X - from.X) * t, from.Y + (to.Y - from.Y) * t, from.Z + (to.Z - from.Z) * t);
		}

		/// <summary>
		/// Broadcasts a trigger frame's message to its targets (ANIM_TARGET_* bits): the object,
		/// its parent, its children, all below it, its siblings.
		/// </summary>
		private static void Send(GameObj anObj, EnvObject.AnimFrame aFrame)
		{
			if (aFrame.m_message == null)
			{
				return;
			}
			uint target = aFrame.m_target;
			if ((target & (uint)ObjectsIniFile.ObjectFlags.ANIM_TARGET_ME) != 0)
			{
				SendTo(anObj, aFrame.m_message);
			}
			GameObj parent = anObj.GetParent();
			if ((target & (uint)ObjectsIniFile.ObjectFlags.ANIM_TARGET_PARENT) != 0 && parent != null)
			{
				SendTo(parent, aFrame.m_message);
			}
			if ((target & (uint)ObjectsIniFile.ObjectFlags.ANIM_TARGET_SIBLINGS) != 0 && parent != null)
			{
				for (uint i = 0; i < parent.GetNumChildren(); i++)
				{
					if (parent.GetChild(i) != anObj)
					{
						SendTo(parent.GetChild(i), aFrame.m_message);
					}
				}
			}
			bool all = (target & (uint)ObjectsIniFile.ObjectFlags.ANIM_TARGET_HIERARCHY) != 0;
			if ((target & (uint)ObjectsIniFile.ObjectFlags.ANIM_TARGET_CHILDREN) != 0 || all)
			{
				SendDown(anObj, aFrame.m_message, all);
			}
		}

		private static void SendDown(GameObj anObj, string aMessage, bool anAll)
		{
			for (uint i = 0; i < anObj.GetNumChildren(); i++)
			{
				SendTo(anObj.GetChild(i), aMessage);
				if (anAll)
				{
					SendDown(anObj.GetChild(i), aMessage, true);
				}
			}
		}

		private static void SendTo(GameObj anObj, string aMessage)
		{
			if (anObj.GetAnim() != null)
			{
				anObj.GetAnim().Broadcast(ref anObj, aMessage);
			}
		}

		/// <summary>
		/// Starts (again) the broadcast animations called aMessage; the object's spline hears it
		/// at the next update.
		/// </summary>
		public void Broadcast(ref GameObj anObj, string aMessage)
		{
			for (int i = 0; i < m_tracks.Length; i++)
			{
				if (IsTrigger(m_tracks[i], ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_BROADCAST) && m_tracks[i].m_anim.m_broadcast == aMessage)
				{
					Start(m_tracks[i], 1.0f);
				}
			}
			m_received.Add(aMessage);
		}

		/// <summary>
		/// Starts the definition's particle effect at the object when aMessage is the broadcast
		/// it waits for.
		/// </summary>
		public void BroadcastEffects(ref GameObj anObj, string aMessage)
		{
			if (!string.IsNullOrEmpty(m_def.GetParticleName()) && m_def.GetParticleBroadcast() == aMessage)
			{
				Globals.ParticlesEngine().TriggerFile(m_def.GetParticleName(), Map.Instance().GetParent(), anObj.GetPos().X, anObj.GetPos().Y);
			}
		}

		/// <summary>
		/// Stops every animation; the sprite goes back to its start pose at the next update.
		/// </summary>
		public void StopAnims()
		{
			for (int i = 0; i < m_tracks.Length; i++)
			{
				m_tracks[i].m_running = false;
				m_tracks[i].m_held = false;
			}
		}

		/// <summary>
		/// Starts the manual animations. aValue1 is the trigger's speed, compared with their
		/// thresholds as a hit's is; aValue2 and aVec are not used.
		/// </summary>
		public void Trigger(ref GameObj anObj, Statement aStatement, float aValue1, float aValue2, Vector2 aVec)
		{
			StartBySpeed(ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_MANUAL, aValue1, false);
			m_userPending = true;
		}

		/// <summary>
		/// Starts the collide animations as a hit at aPos would, whatever their threshold.
		/// </summary>
		public void TriggerCollision(ref GameObj anObj, Vector2 aPos)
		{
			m_hitPos = aPos;
			StartBySpeed(ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_COLLIDE, 0.0f, true);
			m_collidePending = true;
		}

		/// <summary>
		/// Whether aMessage was broadcast to the object before this update.
		/// </summary>
		public bool HasMessage(string aMessage)
		{
			return m_messages.Contains(aMessage);
		}

		/// <summary>
		/// Whether Trigger was called before this update.
		/// </summary>
		public bool WasUserTriggered()
		{
			return m_userTriggered;
		}

		/// <summary>
		/// Whether the object was touched, or TriggerCollision called, for this update; and how
		/// fast the last hit was.
		/// </summary>
		public bool WasTouched()
		{
			return m_touched;
		}

		public float GetHitVelocity()
		{
			return m_hitVelocity;
		}
	}
}
