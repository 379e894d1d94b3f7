// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Audio.Bgm and BgmPlayer: opens no
// file and plays nothing; a player keeps Volume, Loop and Status as set.

namespace Sce.PlayStation.Core.Audio
{
	public enum BgmStatus
	{
		Stopped,
		Playing
	}

	public class Bgm
	{
		public Bgm(string aFilename) { }

		public BgmPlayer CreatePlayer()
		{
			return new BgmPlayer();
		}
	}

	/// <summary>
	/// Play sets Status to Playing and Stop to Stopped.
	/// </summary>
	public class BgmPlayer
	{
		public float Volume { get; set; } = 1.0f;
		public bool Loop { get; set; }
		public BgmStatus Status { get; private set; } = BgmStatus.Stopped;

		public void Play()
		{
			Status = BgmStatus.Playing;
		}

		public void Stop()
		{
			Status = BgmStatus.Stopped;
		}
	}
}
