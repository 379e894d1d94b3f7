using System;
using Box2D.XNA;

namespace Physics
{
	/// <summary>
	/// The game's handle on a joint between two bodies; JointBox2D builds the Box2D joint in m_joint.
	/// </summary>
	public abstract class Joint
	{
		public enum Type
		{
			SPRING_2D,
		}

		public b2Joint m_joint;

		public Joint(Type aType, ref Body aBody1, ref Body aBody2)
		{
		}

		/// <summary>
		/// 0 makes the joint rigid; anything above makes it a spring.
		/// </summary>
		public abstract void SetSoftness(float aSoftValue);

		public abstract void Reset();

		/// <summary>
		/// Reset, with a new rest length.
		/// </summary>
		public abstract void Reset(float aLength);
	}
}
