/*
 * Plays back a recorded run as a translucent black sprite on the map, with a mist particle effect
 * following it. Open reads the file into six-byte frame records and drops any previous sprite.
 * StartPlayback then creates the sprite, once per Open, and shows frame 0. Update draws the
 * current frame and advances the index by the game's tick count, and DoRender draws the sprite.
 * Playback ends when the index reaches the frame count.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
//ghost data file (the binary .ghost file being loaded)
public class GhostData
{
	/// <summary>
	/// Record layout: x and y as 16-bit values in BitConverter's byte order, then one byte of
	/// texture frame and one byte holding rotation and flip.
	/// </summary>
	private class Frame
	{
		public short m_x;
		public short m_y;
		public byte m_frame;
		public byte m_rotXflip;
	};

	static MeshSprite		s_playbackSprite;
	static List<Frame>		s_playbackBuffer;
	static int				s_playbackIndex;
	static int				s_playbackNumFrames;
	static uint				s_particleHandle;
	static float			s_playbackTime;

	public static void SetPlaybackFrame( int anIndex )
	{
		//we use this to get a more accuarate scale for the monkey
		s_playbackTime += Globals.m_timeStep;

		if( s_playbackSprite != null &&
			s_playbackBuffer != null &&
			anIndex < s_playbackNumFrames )
		{
			Frame frame = s_playbackBuffer [anIndex];
			// Positions are stored at twice their scale, so 300 becomes 150.
			float xpos = frame.m_x * 0.5f;
			float ypos = frame.m_y * 0.5f;
			TexturePage.Frame txpFrame = Costumes.GetTexturePage ().GetFrame ((uint)(Punch.PunchFrameIndex)frame.m_frame);
			s_playbackSprite.SetFrame(txpFrame);
			s_playbackSprite.SetPos( new Vector2( xpos, ypos) );
			//+/-2.5% scale pulse

			float playbackScale, scale;
			int angle;

			if (MonkeyObj.Instance () != null)
			{
				// The sine has a period of 0.1 seconds, pulsing the scale between 0.975 and 1.025
				// of the monkey's own scale.
				playbackScale = (float)System.Math.Sin (s_playbackTime * 20.0f * System.Math.PI);
				scale = (1.0f + (0.025f * playbackScale));
				s_playbackSprite.SetScale( MonkeyObj.Instance().GetSpriteScale() * scale );
			}

			// The low seven bits give the angle in 128 steps, so 32 gives (32*360)>>7 = 90
			// degrees. The top bit selects the X flip.
			angle = ((frame.m_rotXflip & 127) * 360) >> 7;
			s_playbackSprite.SetRotation( angle );

			if ((frame.m_rotXflip & 128) != 0)
			{
				s_playbackSprite.SetFlags((uint)MeshSprite.Flags.FLAG_XFLIP);
			}
			else
			{
				s_playbackSprite.ClearFlags((uint)MeshSprite.Flags.FLAG_XFLIP);
			}

		}
	}

	public static void Open( string aFilename )
	{
		s_playbackSprite = null;
		s_playbackBuffer = new List<Frame>();
		s_particleHandle = 0;
		s_playbackNumFrames = 0;

		string path = "/Application/Resources/" + Globals.m_name1.Set(Globals.FOLDER_UI,aFilename, ("ghost"));
		// If the file is missing, the buffer stays empty and the frame count stays 0, so
		// PlaybackHasEnded reports true.
		if (File.Exists (path)) 
		{
			byte[] fileData = File.ReadAllBytes (path);

			// Each pass consumes six bytes and appends one frame.
			for( int i = 0; i < fileData.Length; )
			{
				Frame frame = new Frame ();
				frame.m_x = System.BitConverter.ToInt16(fileData, i);
				i += sizeof( short );
				frame.m_y = System.BitConverter.ToInt16(fileData, i);
				i += sizeof( short );
				frame.m_frame = fileData[i];
				++i;
				frame.m_rotXflip = fileData[i];
				++i;
				s_playbackBuffer.Add( frame );

				++s_playbackNumFrames;
			}
		}
	}

	public static void StartPlayback()
	{
		if( s_playbackBuffer != null )
		{
			if( s_playbackSprite == null )
			{
				s_playbackSprite = new MeshSprite();
				Parent map = Map.Fetch ().GetParent ();
				s_playbackSprite.SetParent( ref map, 1.0f);
				s_playbackSprite.SetColour (Utils.MAKE_RGBA (0, 0, 0, 64));

				s_playbackIndex = 0;
				s_playbackTime = 0;
				s_particleHandle = 0;

				SetPlaybackFrame( 0 );
			}
		}
	}

	public static bool PlaybackHasEnded()
	{
		return s_playbackIndex >= s_playbackNumFrames;
	}

	public static void Close()
	{
		// Only the count is zeroed. The sprite and buffer stay, but SetPlaybackFrame stops
		// changing the sprite and PlaybackHasEnded returns true.
		s_playbackNumFrames = 0;
	}

	public static void Update()
	{
		if( s_playbackSprite != null )
		{
			SetPlaybackFrame (s_playbackIndex);

			bool ends = PlaybackHasEnded();

			// Mist is emitted only while playback runs and the monkey is not in chase hold. A
			// running effect is moved along with the sprite; otherwise a new one is triggered and
			// its handle kept.
			if( MonkeyObj.Instance() != null && MonkeyObj.Instance().IsChaseHold() == false && ends == false)
			{
				//the particles for playback
				if( s_particleHandle != 0 && 
					Globals.ParticlesEngine().IsRunning(s_particleHandle) == true )
				{
					Globals.ParticlesEngine().SetContinuous ( s_particleHandle, s_playbackSprite.x(), s_playbackSprite.y() );
				}
				else
				{
					s_particleHandle = Globals.ParticlesEngine().TriggerFile( Globals.m_particlesHash[Globals.GHOST_MIST], Map.Instance().GetParent() , s_playbackSprite.x(), s_playbackSprite.y() );
				}
			}
		}

		if( !Globals.m_gameAppState.IsPaused() )
		{
			if( Globals.m_gameAppState.GetChallengeMode() == null ||
				Globals.m_gameAppState.IsChallengeIntro() == false )
			{
				// The index is capped at the frame count and is held while paused or during a
				// challenge intro. It advances even before the sprite exists.
				s_playbackIndex = System.Math.Min( s_playbackIndex + Globals.m_timeTicks, s_playbackNumFrames);
			}
		}
	}

	public static void DoRender()
	{
		if( s_playbackSprite != null &&
			s_playbackSprite.IsVisible() )
		{
			s_playbackSprite.DoRender();
		}
	}
}
}
