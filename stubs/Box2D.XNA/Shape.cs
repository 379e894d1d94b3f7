// Stands in for Box2D.XNA (its Shape, CircleShape and PolygonShape): a small working replacement of the
// members the game calls, written from the game's callers.
using System;
using Sce.PlayStation.Core;

namespace Box2D.XNA
{
	public abstract class Shape
	{
		public float _radius;

		internal abstract float ComputeArea();

		/// <summary>
		/// A circle around the shape, in body coordinates, for the quick test before the exact one.
		/// </summary>
		internal abstract void ComputeBound(out Vector2 aCentre, out float aRadius);

		internal Shape Clone()
		{
			return (Shape)MemberwiseClone();
		}
	}

	public class CircleShape : Shape
	{
		/// <summary>
		/// The centre, in body coordinates.
		/// </summary>
		public Vector2 _p;

		internal override float ComputeArea()
		{
			return MathF.PI * _radius * _radius;
		}

		internal override void ComputeBound(out Vector2 aCentre, out float aRadius)
		{
			aCentre = _p;
			aRadius = _radius;
		}
	}

	/// <summary>
	/// A convex polygon, vertices counter-clockwise (x right, y up), each with its edge's outward normal.
	/// Set and SetAsBox make new arrays, so a copied shape never shares them.
	/// </summary>
	public class PolygonShape : Shape
	{
		public Vector2[] _vertices = new Vector2[0];
		public Vector2[] _normals = new Vector2[0];
		public int _vertexCount;

		public void Set(Vector2[] someVertices, int aCount)
		{
			_vertexCount = aCount;
			_vertices = new Vector2[aCount];
			_normals = new Vector2[aCount];
			for (int i = 0; i < aCount; i++)
			{
				_vertices[i] = someVertices[i];
			}
			for (int i = 0; i < aCount; i++)
			{
				Vector2 edge = _vertices[(i + 1) % aCount] - _vertices[i];
				float length = MathF.Sqrt(edge.X * edge.X + edge.Y * edge.Y);
				_normals[i] = new Vector2(edge.Y / length, -edge.X / length);
			}
		}

		public void SetAsBox(float aHalfWidth, float aHalfHeight)
		{
			SetAsBox(aHalfWidth, aHalfHeight, new Vector2(0.0f, 0.0f), 0.0f);
		}

		public void SetAsBox(float aHalfWidth, float aHalfHeight, Vector2 aCentre, float anAngle)
		{
			float c = MathF.Cos(anAngle);
			float s = MathF.Sin(anAngle);
			Vector2[] corners = new Vector2[4];
			corners[0] = new Vector2(-aHalfWidth, -aHalfHeight);
			corners[1] = new Vector2(aHalfWidth, -aHalfHeight);
			corners[2] = new Vector2(aHalfWidth, aHalfHeight);
			corners[3] = new Vector2(-aHalfWidth, aHalfHeight);
			for (int i = 0; i < 4; i++)
			{
				corners[i] = new Vector2(aCentre.X + c * corners[i].X - s * corners[i].Y, aCentre.Y + s * corners[i].X + c * corners[i].Y);
			}
			Set(corners, 4);
		}

		internal override float ComputeArea()
		{
			float area = 0.0f;
			for (int i = 0; i < _vertexCount; i++)
			{
				Vector2 a = _vertices[i];
				Vector2 b = _vertices[(i + 1) % _vertexCount];
				area += a.X * b.Y - b.X * a.Y;
			}
			return 0.5f * MathF.Abs(area);
		}

		internal override void ComputeBound(out Vector2 aCentre, out float aRadius)
		{
			aCentre = new Vector2(0.0f, 0.0f);
			for (int i = 0; i < _vertexCount; i++)
			{
				aCentre = aCentre + _vertices[i] * (1.0f / _vertexCount);
			}
			aRadius = 0.0f;
			for (int i = 0; i < _vertexCount; i++)
			{
				Vector2 d = _vertices[i] - aCentre;
				aRadius = MathF.Max(aRadius, MathF.Sqrt(d.X * d.X + d.Y * d.Y));
			}
		}
	}
}
