using System;

namespace Evteto
{
	/// <summary>
	/// The app state of the menus.
	/// </summary>
	public class Frontend : App.State
	{
		public override void Update()
		{
			throw new NotImplementedException();
		}

		public override void DoRender()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Moves on to the loading screen for the level chosen in the menus.
		/// </summary>
		public void StartLoadingScreen()
		{
			throw new NotImplementedException();
		}

		public void UpdateVolume()
		{
			throw new NotImplementedException();
		}
	}
}
