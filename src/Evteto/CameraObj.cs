using System;
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
	/// <summary>
	/// The level's camera object; its animations move the view.
	/// </summary>
	public class CameraObj : GameObj
	{
		public CameraObj() : base(0)
		{
			throw new NotImplementedException();
		}

		public override GameObj.Type GetType()
		{
			throw new NotImplementedException();
		}

		public override bool CollideWith(ref GameObj anObject, ref Vector2 aPos, ref Vector2 aNormal)
		{
			throw new NotImplementedException();
		}

		public override void SetCollide(bool aSetting)
		{
			throw new NotImplementedException();
		}

		public override void HandleCapture(ref MeshSprite aSprite, GameObj.CaptureProcess aMessage)
		{
			throw new NotImplementedException();
		}

		public override void Update()
		{
			throw new NotImplementedException();
		}
	}
}
