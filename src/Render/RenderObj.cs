/*
 * Base for anything a Scene can hold: visibility, drawing, bounds, depth sorting and disposal. The
 * TYPE_ constants are the values GetType implementations return, and the name hides
 * object.GetType.
 */
namespace Render
{
	public abstract class RenderObj
	{
		public const int TYPE_SPRITE = 0;

		public const int TYPE_MESHSPRITE = 1;

		public const int TYPE_UISTRING = 2;

		public const int TYPE_UIBOX = 3;

		public const int TYPE_UILINE = 4;

		public const int TYPE_LIST = 5;

		public const int TYPE_GROUP = 6;

		public const int TYPE_USER = 7;

		public abstract bool IsVisible();

		public abstract void DoRender();

		public abstract void GetBbox(out Evteto.Box2f anArea);

		public abstract void GetBbox(out Evteto.Box3f anArea);

		public abstract float GetDepth();

		public abstract uint GetDepthSortId();

		public abstract void Enable(bool aFlag);

		public abstract void Dispose();

		public abstract int GetType();

		/// <summary>
		/// Screen bounds are the plain 2D bounds, with no further transform applied.
		/// </summary>
		public void GetScreenBbox(out Evteto.Box2f anArea)
		{
			GetBbox(out anArea);
		}
	}
}
