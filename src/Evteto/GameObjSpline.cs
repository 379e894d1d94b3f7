using System;
using Sce.PlayStation.Core;
using Render;
using Evteto.GameFiles;

namespace Evteto
{
	/// <summary>
	/// Moves a game object along the spline its tier entry names: the path is the spline
	/// entry's points, the movement one of the definition's animspline lines. A movement waits
	/// for its trigger as animations do (GameObjAnim), then steps through its keys: each key is
	/// a distance along the path (percent of its length, or a point index with "vertices"),
	/// reached from the previous one over the previous key's duration by the lerp given. The
	/// object turns to lie along the path (xface, yface) or mirrors to face the way it moves
	/// (xaxis, yaxis); from the flip key on (the way back of a ping-pong) it turns round
	/// (rotate) or mirrors (flip).
	/// </summary>
	public class GameObjSpline
	{
		private EnvObject.Spline[] m_splines;
		private Vector2[] m_points;
		private float[] m_lengths;
		private int m_current;
		private bool m_running;
		private float m_time;
		private bool m_startFlipped;

		/// <summary>
		/// The movement for anEntry of aTier, or null when the entry names no spline of the
		/// tier, the spline has fewer than two points or the definition no animspline. Points
		/// are placed by EnvObject.GetMapPos.
		/// </summary>
		public static GameObjSpline Create(EnvObject anObjDef, TierIniFile aTier, TierIniFile.Entry anEntry, MapConfig aConfig)
		{
			TierIniFile.Entry path = aTier.FindSpline(anEntry.m_spline);
			if (path == null || path.m_numSplineEntries < 2 || anObjDef.GetNumSplines() == 0)
			{
				return null;
			}
			return new GameObjSpline(anObjDef, path, anEntry.IsFlipEntryX(), aConfig);
		}

		private GameObjSpline(EnvObject anObjDef, TierIniFile.Entry aPath, bool aFlipped, MapConfig aConfig)
		{
			m_startFlipped = aFlipped;
			m_splines = new EnvObject.Spline[anObjDef.GetNumSplines()];
			for (int i = 0; i < m_splines.Length; i++)
			{
				m_splines[i] = anObjDef.GetSpline(i);
			}

			m_points = new Vector2[aPath.m_numSplineEntries];
			m_lengths = new float[aPath.m_numSplineEntries];
			for (int i = 0; i < m_points.Length; i++)
			{
				m_points[i] = EnvObject.GetMapPos(aPath.m_splineEntries[i], aPath.IsFlipTierX(), aConfig);
				if (i > 0)
				{
					Vector2 step = m_points[i] - m_points[i - 1];
					m_lengths[i] = m_lengths[i - 1] + (float)Math.Sqrt(step.LengthSquared());
				}
			}

			m_current = 0;
			m_running = false;
			for (int i = 0; i < m_splines.Length && !m_running; i++)
			{
				if ((m_splines[i].m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_CONSTANT) != 0)
				{
					m_current = i;
					m_running = true;
				}
			}
			m_time = 0.0f;
		}

		/// <summary>
		/// The box round the path's points.
		/// </summary>
		public void GetBBox(out Box2f aBox)
		{
			aBox = new Box2f();
			aBox.Reset();
			for (int i = 0; i < m_points.Length; i++)
			{
				aBox.Combine(m_points[i]);
			}
		}

		/// <summary>
		/// Starts a movement whose trigger came (a touch, anAnim's manual trigger or broadcast),
		/// advances the running one by the object's update time and places aSprite on the path.
		/// </summary>
		public void Update(ref GameObj anObj, ref MeshSprite aSprite, bool aTouching, ref GameObjAnim anAnim)
		{
			for (int i = 0; i < m_splines.Length; i++)
			{
				EnvObject.Spline spline = m_splines[i];
				bool touched = (aTouching || (anAnim != null && anAnim.WasTouched()))
					&& (anAnim == null || anAnim.GetHitVelocity() >= spline.m_threshold);
				bool start = ((spline.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_COLLIDE) != 0 && touched)
					|| ((spline.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_MANUAL) != 0 && anAnim != null && anAnim.WasUserTriggered())
					|| ((spline.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_TRIGGER_BROADCAST) != 0 && anAnim != null && anAnim.HasMessage(spline.m_broadcast));
				if (start && !(m_running && m_current == i))
				{
					m_current = i;
					m_running = true;
					m_time = 0.0f;
				}
			}
			if (!m_running)
			{
				return;
			}

			EnvObject.Spline current = m_splines[m_current];
			m_time += anObj.UpdateTime();
			int frame;
			float frac;
			bool ended;
			GameObjAnim.Sample(current.m_flags, current.m_frameCount, current.m_durations, m_time, out frame, out frac, out ended);
			if (frame < 0)
			{
				m_running = false;
				return;
			}
			float distance = current.m_distances[frame];
			int next = frame + 1;
			if (!ended && next == current.m_frameCount && (current.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_LOOP_LOOP) != 0)
			{
				next = 0;
			}
			bool reversing = false;
			if (!ended && next < current.m_frameCount)
			{
				reversing = current.m_distances[next] < distance;
				distance += (current.m_distances[next] - distance) * GameObjAnim.Ease(current.m_flags, frame, frac);
			}
			if (ended)
			{
				m_running = false;
			}

			Vector2 direction;
			aSprite.SetPos(PointAt(current, distance, out direction));
			bool back = frame >= current.m_flipFrame;
			float turn = (back && current.m_flipType == (uint)ObjectsIniFile.ObjectFlags.SPLINE_FLIP_ROTATE) ? 180.0f : 0.0f;
			switch ((ObjectsIniFile.ObjectFlags)current.m_followType)
			{
			case ObjectsIniFile.ObjectFlags.SPLINE_FOLLOW_XFACE:
				aSprite.SetRotation(Angle(direction, turn));
				break;
			case ObjectsIniFile.ObjectFlags.SPLINE_FOLLOW_YFACE:
				aSprite.SetRotation(Angle(direction, turn + 90.0f));
				break;
			case ObjectsIniFile.ObjectFlags.SPLINE_FOLLOW_XAXIS:
				SetFlag(aSprite, MeshSprite.Flags.FLAG_XFLIP, (direction.X < 0.0f) != reversing);
				break;
			case ObjectsIniFile.ObjectFlags.SPLINE_FOLLOW_YAXIS:
				SetFlag(aSprite, MeshSprite.Flags.FLAG_YFLIP, (direction.Y < 0.0f) != reversing);
				break;
			}
			if (current.m_flipType == (uint)ObjectsIniFile.ObjectFlags.SPLINE_FLIP_FLIP)
			{
				SetFlag(aSprite, MeshSprite.Flags.FLAG_XFLIP, back != m_startFlipped);
			}
		}

		private static void SetFlag(MeshSprite aSprite, MeshSprite.Flags aFlag, bool aSetting)
		{
			if (aSetting)
			{
				aSprite.SetFlags((uint)aFlag | (uint)MeshSprite.Flags.FLAG_UPDATE_MATRIX_LOCAL);
			}
			else if (aSprite.TestFlags((uint)aFlag))
			{
				aSprite.ClearFlags((uint)aFlag);
				aSprite.SetFlags((uint)MeshSprite.Flags.FLAG_UPDATE_MATRIX_LOCAL);
			}
		}

		/// <summary>
		/// The direction's angle (degrees) plus aTurn, in [0, 360).
		/// </summary>
		private static float Angle(Vector2 aDirection, float aTurn)
		{
			float angle = Utils.RadiansToDegrees((float)Math.Atan2(aDirection.Y, aDirection.X)) + aTurn;
			while (angle < 0.0f)
			{
				angle += 360.0f;
			}
			while (angle >= 360.0f)
			{
				angle -= 360.0f;
			}
			return angle;
		}

		/// <summary>
		/// The point aDistance along the path and the direction of the path there.
		/// </summary>
		private Vector2 PointAt(EnvObject.Spline aSpline, float aDistance, out Vector2 aDirection)
		{
			int last = m_points.Length - 1;
			float along;
			if ((aSpline.m_flags & (uint)ObjectsIniFile.ObjectFlags.ANIM_SPLINE_DISTANCE_POINTS) != 0)
			{
				float index = Utils.Clamp(0.0f, aDistance, (float)last);
				int segment = Math.Min((int)index, last - 1);
				along = m_lengths[segment] + (m_lengths[segment + 1] - m_lengths[segment]) * (index - segment);
			}
			else
			{
				along = m_lengths[last] * Utils.Clamp(0.0f, aDistance, 100.0f) * 0.01f;
			}

			int i = 1;
			while (i < last && m_lengths[i] < along)
			{
				i++;
			}
			aDirection = m_points[i] - m_points[i - 1];
			float length = m_lengths[i] - m_lengths[i - 1];
			float t = (length > 0.0f) ? (along - m_lengths[i - 1]) / length : 0.0f;
			return m_points[i - 1] + aDirection * t;
		}
	}
}
