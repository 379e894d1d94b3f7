/*
 * Plays frame-by-frame sprite animations from a texture page, with a small ring-buffer queue of
 * follow-up animations. Play starts an animation at once and resets the frame clock, while Buffer
 * appends to the queue; the lookup overloads take the first definition animation whose type bits
 * are clear and whose broadcast name matches. Update needs SetTexturePage first: it pulls the next
 * queued animation when none is playing, advances frames by elapsed time, applies loop or hold
 * rules at the end, and pushes a changed frame to the sprite. Flush clears both current and queued
 * animations; Empty clears only the queue.
 */
using System;
using Evteto.GameFiles;

namespace Evteto
{
	public class GameObjSpriteAnim
	{
		public const int QUEUE_LENGTH = 4;
		public GameObjSpriteAnim()
		{
			m_texturePage = null;
			m_playAnim = null;
			m_time = 0;
			m_queueWrite = 0;
			m_queueRead = 0;
		}
		
		//functions
		public void SetTexturePage(ref Render.TexturePage aTexturePage)
		{
			m_texturePage = aTexturePage;
		}
		
		public bool Play( ref EnvObject.Anim anAnim )
		{
			return Play(ref anAnim, anAnim.m_flags);
		}
		public bool Play( ref EnvObject.Anim anAnim, uint aFlagSetting )
		{
			m_playAnim = anAnim;
			m_playFlags = aFlagSetting;
			m_frame = 0;
			m_lastFrame = -1;
			m_time = 0;
			return true;
		}
		public bool Play( ref EnvObject anObjDef, string aHashcode)
		{
			for (uint i = 0; i < anObjDef.GetNumAnims(); i++)
			{
				EnvObject.Anim anAnim = anObjDef.GetAnim(i);
				if ((anAnim.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TYPE_BITS) == 0
				    && anAnim.m_broadcast == aHashcode)
				{
					return Play(ref anAnim);
				}
			}
			return false;
		}
		public bool Play( ref EnvObject anObjDef, string aHashcode, uint aFlagSetting)
		{
			for (uint i = 0; i < anObjDef.GetNumAnims(); i++)
			{
				EnvObject.Anim anAnim = anObjDef.GetAnim(i);
				if ((anAnim.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TYPE_BITS) == 0
				    && (anAnim.m_broadcast == aHashcode))
				{
					return Play(ref anAnim, aFlagSetting);
				}
			}
			return false;
		}
		
		public bool Buffer( ref EnvObject.Anim anAnim )
		{
			return Buffer(ref anAnim, anAnim.m_flags);
		}
		public bool Buffer( ref EnvObject.Anim anAnim, uint aFlagSetting )
		{
			// FreeCount reports QUEUE_LENGTH when read equals write, so requiring more than one
			// free slot keeps write from catching up with read; at most three entries can wait,
			// e.g. read 0 and write 3 gives -3+4 = 1 and the call is refused.
			if (FreeCount() > 1)
			{
				m_queueAnims[m_queueWrite] = anAnim;
				m_queueFlags[m_queueWrite] = aFlagSetting;
				m_queueWrite++;
				if (m_queueWrite >= QUEUE_LENGTH)
					m_queueWrite = 0;
				
				return true;
			}
			return false;
		}
		public bool Buffer( ref EnvObject anObjDef, string aHashcode)
		{
			for (uint i = 0; i < anObjDef.GetNumAnims(); i++)
			{
				EnvObject.Anim anAnim = anObjDef.GetAnim(i);
				if ((anAnim.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TYPE_BITS) == 0
				    && anAnim.m_broadcast == aHashcode)
				{
					return Buffer(ref anAnim);
				}
			}
			return false;
		}
		public bool Buffer( ref EnvObject anObjDef, string aHashcode, uint aFlagSetting)
		{
			for (uint i = 0; i < anObjDef.GetNumAnims(); i++)
			{
				EnvObject.Anim anAnim = anObjDef.GetAnim(i);
				if ((anAnim.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TYPE_BITS) == 0
				    && (anAnim.m_broadcast == aHashcode))
				{
					return Buffer(ref anAnim, aFlagSetting);
				}
			}
			return false;
		}
		
		public void Flush()
		{
			m_playAnim = null;
			m_queueRead = m_queueWrite = 0;
		}
		public void Empty()
		{
			m_queueRead = m_queueWrite = 0;
		}
		/// <summary>
		/// Clears only the loop flag, so the current animation runs to its end and then holds or
		/// stops by its other flags.
		/// </summary>
		public void BreakLoop()				{ m_playFlags &= ~(uint)ObjectsIniFile.ObjectFlags.ANIM_LOOP_LOOP; }
		
		//return an approximation (so not thread locked) of queue space left
		public int FreeCount()
		{
			// Slots between write and read, wrapped around: read 1 and write 3 gives -2+4 = 2;
			// equal indices mean an empty queue and return the full length.
			int count = m_queueRead - m_queueWrite;
			if (count <= 0)
				count += QUEUE_LENGTH;
			return count;
		}
		
		//This will return true if the frame updated
		public bool Update(ref Render.MeshSprite aSprite, float anUpdateTime)
		{
			if (m_texturePage == null)
				return false;
			
			if (m_playAnim == null)
			{
				if (m_queueRead == m_queueWrite)
					return false;
				
				m_playAnim = m_queueAnims[m_queueRead];
				m_playFlags = m_queueFlags[m_queueRead];
				// Starts before the first frame; the change check below only fires once the loop
				// moves it to 0 or later.
				m_frame = -1;
				m_queueRead++;
				if (m_queueRead == QUEUE_LENGTH)
					m_queueRead = 0;
			}
			
			// The queue is advanced before this check, so a null sprite still consumes a queued
			// animation.
			if (aSprite == null)
				return false;
			
			
			m_time += anUpdateTime;
			
			EnvObject.Anim anim = m_playAnim;
			EnvObject.AnimFrame frame = anim.GetFrame(m_frame);
			// Consumes as many whole frame durations as the elapsed time covers, e.g. 0.25 with
			// three 0.1 frames from frame 0 ends on frame 2 with 0.05 carried over.
			while (m_time >= frame.m_durationF)
			{
				m_time -= frame.m_durationF;
				m_frame++;
				if (m_frame == anim.m_frameCount)
				{
					if ((m_playFlags & (uint)ObjectsIniFile.ObjectFlags.ANIM_LOOP_LOOP) != 0)
					{
						m_frame = 0;
					}
					else
					{
						// Steps back to the last valid frame; hold keeps the animation on it,
						// otherwise the animation ends and the next Update dequeues the following
						// one.
						m_frame--;
						if ((m_playFlags & (uint)ObjectsIniFile.ObjectFlags.ANIM_LOOP_HOLD) != 0)
						{
							break;
						}
						else
						{
							m_playAnim = null;
							break;
						}
					}
					frame = anim.GetFrame(m_frame);
				}
				else
				{
					frame = anim.GetFrame(m_frame);
				}
			}
			
			// Only touches the sprite when the index changes; Play sets m_lastFrame to -1 so the
			// frame reached after a fresh Play is pushed.
			if (m_frame != m_lastFrame && m_frame >= 0)
			{
				//fetch the new frame
				m_lastFrame = m_frame;
				Render.TexturePage.Frame newFrame = m_texturePage.FindFrame(anim.GetFrame(m_frame).m_textureName);
				// A texture name not found on the page leaves the sprite unchanged and reports no
				// update, although m_lastFrame has already moved on.
				if (newFrame != null)
				{
					aSprite.SetAnimFrame(newFrame);
					return true;
				}
			}
			return false;
		}
		public void Refresh(ref Render.MeshSprite aSprite)
		{
			if (aSprite != null)
			{
				Render.TexturePage.Frame frame = GetCurrentFrame();
				aSprite.SetAnimFrame(frame);
			}
		}
		
		public Render.TexturePage.Frame GetCurrentFrame()
		{
			if (m_texturePage != null && m_playAnim != null)
				return m_texturePage.FindFrame(m_playAnim.GetFrame(m_frame).m_textureName);
			return null;
		}
		public bool IsPlaying(){ return (m_playAnim != null); }
		public int GetFrame()	{ return m_frame; }
		
		//data
		private Render.TexturePage m_texturePage;
		private EnvObject.Anim m_playAnim;
		private uint m_playFlags;
		private float m_time;
		private int m_frame;
		private int m_lastFrame;
		
		private int m_queueWrite;
		private int m_queueRead;
		private EnvObject.Anim[] m_queueAnims = new EnvObject.Anim[QUEUE_LENGTH];
		private uint[] m_queueFlags = new uint[QUEUE_LENGTH];
	}
}
