using System;
using Sce.PlayStation.Core;
using Render;

namespace Evteto
{
	/// <summary>
	/// The player's monkey. One exists while a level is played; Instance returns it, or null.
	/// </summary>
	public class MonkeyObj : GameObj
	{
		public enum State
		{
			STATE_AIMING,
			STATE_FINISHED
		}

		public enum Ability
		{
			AUTOOPEN_FLOWER
		}

		public MonkeyObj() : base(0)
		{
			throw new NotImplementedException();
		}

		public static MonkeyObj Instance()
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

		public State GetState()
		{
			throw new NotImplementedException();
		}

		public void AddButterfly()
		{
			throw new NotImplementedException();
		}

		public void ClearChaseHold()
		{
			throw new NotImplementedException();
		}

		public bool IsChaseHold()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The hammock the monkey was last launched from.
		/// </summary>
		public GameObj GetLaunchHammoc()
		{
			throw new NotImplementedException();
		}

		public MeshSprite GetSprite()
		{
			throw new NotImplementedException();
		}

		public Vector2 GetSpriteScale()
		{
			throw new NotImplementedException();
		}

		public int GetStingCount()
		{
			throw new NotImplementedException();
		}

		public bool HasReachedHome()
		{
			throw new NotImplementedException();
		}

		public bool IsAbilityEnabled(Ability anAbility)
		{
			throw new NotImplementedException();
		}

		public void UseAbility(Ability anAbility)
		{
			throw new NotImplementedException();
		}

		public bool IsEndZoomAnim()
		{
			throw new NotImplementedException();
		}

		public void SetEndZoomAnim()
		{
			throw new NotImplementedException();
		}

		public bool IsFlying()
		{
			throw new NotImplementedException();
		}

		public bool IsHappy()
		{
			throw new NotImplementedException();
		}

		public bool IsPickingUpGem()
		{
			throw new NotImplementedException();
		}

		public void PickupBananaRun(int aCount, bool aFlag)
		{
			throw new NotImplementedException();
		}

		public void PickupMedal(ref PickupObj aMedal)
		{
			throw new NotImplementedException();
		}

		public void QueueUnlockSound()
		{
			throw new NotImplementedException();
		}
	}
}
