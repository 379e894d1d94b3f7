// Stands in for Box2D.XNA (its Joint, named b2Joint here so it does not clash with the game's
// Physics.Joint, and JointDef, DistanceJointDef, DistanceJoint): a small working replacement of the
// members the game calls, written from the game's callers.
using System;
using Sce.PlayStation.Core;

namespace Box2D.XNA
{
	public abstract class JointDef
	{
		public b2Body bodyA;
		public b2Body bodyB;
	}

	public class DistanceJointDef : JointDef
	{
		public Vector2 localAnchorA;
		public Vector2 localAnchorB;
		public float length = 1.0f;
		public float frequencyHz;
		public float dampingRatio;

		/// <summary>
		/// Joins the bodies at the two world anchors; the rest length is the anchors' distance now.
		/// </summary>
		public void Initialize(b2Body aBodyA, b2Body aBodyB, Vector2 anAnchorA, Vector2 anAnchorB)
		{
			bodyA = aBodyA;
			bodyB = aBodyB;
			localAnchorA = aBodyA.GetLocalPoint(anAnchorA);
			localAnchorB = aBodyB.GetLocalPoint(anAnchorB);
			Vector2 d = anAnchorB - anAnchorA;
			length = MathF.Sqrt(d.X * d.X + d.Y * d.Y);
		}
	}

	public abstract class b2Joint
	{
		internal b2Body m_bodyA;
		internal b2Body m_bodyB;

		internal abstract void InitVelocityConstraints(float aDt);
		internal abstract void SolveVelocityConstraints();
		internal abstract void SolvePositionConstraints();
	}

	/// <summary>
	/// Keeps two anchor points at a length. With a frequency above 0 it is a spring (frequency in Hz,
	/// damping ratio 0 to 1), otherwise a rigid rod. It pulls the bodies' centres only (no turning).
	/// </summary>
	public class DistanceJoint : b2Joint
	{
		private const float MAX_CORRECTION = 0.2f;

		private Vector2 m_localAnchorA;
		private Vector2 m_localAnchorB;
		private float m_length;
		private float m_frequencyHz;
		private float m_dampingRatio;
		private float m_impulse = 0.0f;
		private Vector2 m_axis;
		private float m_mass;
		private float m_gamma;
		private float m_bias;

		internal DistanceJoint(DistanceJointDef aDef)
		{
			m_bodyA = aDef.bodyA;
			m_bodyB = aDef.bodyB;
			m_localAnchorA = aDef.localAnchorA;
			m_localAnchorB = aDef.localAnchorB;
			m_length = aDef.length;
			m_frequencyHz = aDef.frequencyHz;
			m_dampingRatio = aDef.dampingRatio;
		}

		public void SetLength(float aLength)
		{
			m_length = aLength;
		}

		public void SetFrequency(float aHz)
		{
			m_frequencyHz = aHz;
		}

		public void SetDampingRatio(float aRatio)
		{
			m_dampingRatio = aRatio;
		}

		/// <summary>
		/// Forgets the impulse carried over from the previous steps.
		/// </summary>
		public void Reset()
		{
			m_impulse = 0.0f;
		}

		private float Axis()
		{
			Vector2 d = m_bodyB.GetWorldPoint(m_localAnchorB) - m_bodyA.GetWorldPoint(m_localAnchorA);
			float length = MathF.Sqrt(d.X * d.X + d.Y * d.Y);
			m_axis = (length > b2World.LINEAR_SLOP) ? d * (1.0f / length) : new Vector2(0.0f, 0.0f);
			return length;
		}

		private void Apply(float anImpulse)
		{
			m_bodyA.m_linearVelocity = m_bodyA.m_linearVelocity - m_axis * (anImpulse * m_bodyA.m_invMass);
			m_bodyB.m_linearVelocity = m_bodyB.m_linearVelocity + m_axis * (anImpulse * m_bodyB.m_invMass);
		}

		internal override void InitVelocityConstraints(float aDt)
		{
			float length = Axis();
			float invMass = m_bodyA.m_invMass + m_bodyB.m_invMass;
			m_mass = (invMass > 0.0f) ? 1.0f / invMass : 0.0f;
			m_gamma = 0.0f;
			m_bias = 0.0f;
			if (m_frequencyHz > 0.0f)
			{
				// Soft constraint: the spring and damper solved implicitly, so a stiff spring stays stable.
				float omega = 2.0f * MathF.PI * m_frequencyHz;
				float damping = 2.0f * m_mass * m_dampingRatio * omega;
				float stiffness = m_mass * omega * omega;
				m_gamma = aDt * (damping + aDt * stiffness);
				m_gamma = (m_gamma > 0.0f) ? 1.0f / m_gamma : 0.0f;
				m_bias = (length - m_length) * aDt * stiffness * m_gamma;
				invMass += m_gamma;
				m_mass = (invMass > 0.0f) ? 1.0f / invMass : 0.0f;
			}
			Apply(m_impulse);
		}

		internal override void SolveVelocityConstraints()
		{
			Vector2 relative = m_bodyB.m_linearVelocity - m_bodyA.m_linearVelocity;
			float speed = m_axis.X * relative.X + m_axis.Y * relative.Y;
			float impulse = -m_mass * (speed + m_bias + m_gamma * m_impulse);
			m_impulse += impulse;
			Apply(impulse);
		}

		internal override void SolvePositionConstraints()
		{
			if (m_frequencyHz > 0.0f)
			{
				return;
			}
			float error = Axis() - m_length;
			error = MathF.Max(-MAX_CORRECTION, MathF.Min(MAX_CORRECTION, error));
			float invMass = m_bodyA.m_invMass + m_bodyB.m_invMass;
			if (invMass <= 0.0f)
			{
				return;
			}
			float correction = error / invMass;
			m_bodyA.m_position = m_bodyA.m_position + m_axis * (correction * m_bodyA.m_invMass);
			m_bodyB.m_position = m_bodyB.m_position - m_axis * (correction * m_bodyB.m_invMass);
		}
	}
}
