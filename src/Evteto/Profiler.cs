using Sce.PlayStation.Core.Graphics;

namespace Evteto
{
	/// <summary>
	/// Profiler.
	/// </summary>
	public class Profiler
	{
		/// <summary>
		/// Initialises the profiler.
		/// </summary>
    	public static void Initialise(GraphicsContext graphics)
    	{
		}
	
		// Clean.
		public static void Clear()
		{
		}
		
		/// <summary>
		/// Pushes the scope of the profiler.
		/// </summary>
		/// <returns>
		/// The scope.
		/// </returns>
		/// <param name='scope'>
		/// Scope.
		/// </param>
		public static bool PushScope(string scope)
		{		
			// Always returns true, so a caller that pushes only when this succeeds will always
			// push.
			return (true);
		}
		
		/// <summary>
		/// Pop the scope.
		/// </summary>
    	public static void PopScope()
    	{
		}
		
		/// <summary>
		/// Sets the render stats.
		/// </summary>
		/// <param name='stats'>
		/// Stats.
		/// </param>
		public static void SetRenderStats(string stats)
		{
		}
		
		/// <summary>
		/// Frames the end.
		/// </summary>
    	public static void FrameEnd()
    	{
   		}
	}
}
