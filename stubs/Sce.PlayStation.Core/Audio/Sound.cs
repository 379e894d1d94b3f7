// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Audio.Sound and SoundPlayer: opens
// no file and plays nothing; a player keeps Volume, Loop and Status as set.

namespace Sce.PlayStation.Core.Audio
{
	public enum SoundStatus
	{
		Stopped,
		Playing
	}

	public class Sound
	{
		public Sound(string aFilename) { }

		public SoundPlayer CreatePlayer()
		{
			return new SoundPlayer();
		}
	}

	/// <summary>
	/// Play sets Status to Playing and Stop to Stopped. With no clip to run out, a sound stays
	/// Playing until Stop, looped or not.
	/// </summary>
	public class SoundPlayer
	{
		public float Volume { get; set; } = 1.0f;
		public bool Loop { get; set; }
		public SoundStatus Status { get; private set; } = SoundStatus.Stopped;

		public void Play()
		{
			Status = SoundStatus.Playing;
		}

		public void Stop()
		{
			Status = SoundStatus.Stopped;
		}
	}
}
