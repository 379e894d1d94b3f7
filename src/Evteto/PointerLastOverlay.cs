using System;
using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// Marker of the last aim (LaunchPointer.LastAim), updated between aims.
	/// </summary>
	public class PointerLastOverlay
	{
		public void Update()
		{
			throw new NotImplementedException();
		}

		public void Update(Vector2 aPos, Vector2 aDir, float aLength)
		{
			throw new NotImplementedException();
		}

		public bool IsVisible()
		{
			throw new NotImplementedException();
		}

		public void DoRender()
		{
			throw new NotImplementedException();
		}

		public void Dispose()
		{
			throw new NotImplementedException();
		}
	}
}
