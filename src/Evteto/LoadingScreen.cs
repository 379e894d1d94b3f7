using System;

namespace Evteto
{
	/// <summary>
	/// The app state that loads a level before Game plays it.
	/// </summary>
	public class LoadingScreen : App.State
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
		/// Draws one loading frame at once; called from inside the blocking loads.
		/// </summary>
		public void DoLoadingRender()
		{
			throw new NotImplementedException();
		}
	}
}
