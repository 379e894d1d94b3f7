using System;

namespace Evteto
{
	/// <summary>
	/// The first app state: loads what the whole game shares, then hands over to Frontend.
	/// </summary>
	public class BootUp : App.State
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
