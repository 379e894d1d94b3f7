using System;
using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// The aim pointer drawn while the player drags to launch (LaunchPointer); it reports the
	/// angle and power of the aim and fades down between aims.
	/// </summary>
	public class PointerOverlay
	{
		public void Aim(Vector2 aPos, Vector2 aDir)
		{
			throw new NotImplementedException();
		}

		public void Aim(Vector2 aPos, Vector2 aDir, float aLength)
		{
			throw new NotImplementedException();
		}

		public void StopAiming()
		{
			throw new NotImplementedException();
		}

		public void CancelAiming()
		{
			throw new NotImplementedException();
		}

		public void FadeDown()
		{
			throw new NotImplementedException();
		}

		public float GetAngle()
		{
			throw new NotImplementedException();
		}

		public float GetPower()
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
