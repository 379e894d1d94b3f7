/*
 * Keeps running per-type tallies of vertex buffers and textures made through its create and
 * dispose methods, plus a set of named scopes that measure growth of the managed heap. Counts and
 * byte sizes stay balanced only when callers create through CreateVertexBuffer or LoadTexture and
 * release through DisposeVertexBuffer or DisposeTexture; an object disposed any other way is never
 * subtracted. Sizes are worked out from per-format byte widths times element counts, not read from
 * the graphics system. DumpToConsole and GetSummaryString read the three tally arrays, while the
 * scope methods take GC.GetTotalMemory snapshots and append the differences to a shared
 * StringBuilder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;

namespace Evteto
{
  //===============================================================================================
  //This class is part of the tactics of keeping the memory footprint as small as possible since we
  //don't have much.  It serves as a way of detecting leaks and also seeing how much we have free
  //at any point in time.
  static public class AllocationTracker
  {
    //-------------------------------------------------------------------------
    public enum AllocationType
    {
      VertexBuffer,
      Texture,
      Audio,
      /// <summary>
      /// Num is not a real category; its integer value sizes the per-type arrays below, so any new
      /// type has to go before it.
      /// </summary>
      Num
    };

    //=========================================================================================================================================
    public class MemoryScope
    {
      public float  m_memUsageStart;
      public string m_name;
    };

    /// <summary>
    /// Lifetime number of allocations per type; it is only ever incremented, so unlike the resident
    /// count it does not drop on dispose.
    /// </summary>
    private static int[] m_allocCounts = new int[(int)AllocationType.Num];
    /// <summary>
    /// Estimated bytes currently held per type, indexed by AllocationType; create adds to it and
    /// dispose subtracts from it.
    /// </summary>
    private static int[] m_allocSizes = new int[(int)AllocationType.Num];
    /// <summary>
    /// Live objects per type; create increments it and dispose decrements it, so a non-zero value
    /// after teardown points at a leak.
    /// </summary>
    private static int[] m_allocsResident = new int[(int)AllocationType.Num];
    /// <summary>
    /// Open memory scopes in push order; PopMemoryScope removes them by name, so scopes need not
    /// close in strict stack order.
    /// </summary>
    private static List<MemoryScope> s_scopes = new List<MemoryScope>();
    /// <summary>
    /// Gets one line for each popped scope and is emptied by ResetMemoryScopes.
    /// </summary>
    private static StringBuilder s_memoryStats = new StringBuilder();
    /// <summary>
    /// Heap size snapshot taken at reset.
    /// </summary>
    private static float s_totalMemStats = 0;

    //-------------------------------------------------------------------------
    public static int SizeOfVertexFormat(VertexFormat format)
    {
      // Bytes per vertex for one attribute stream, four-byte floats times the component count:
      // Float3 gives 12. Any other format, None included, counts as 0 bytes.
      switch (format)
      {
        case VertexFormat.Float2:
          return 2 * 4;
        case VertexFormat.Float3:
          return 3 * 4;
        case VertexFormat.Float4:
          return 4 * 4;
        default:
          return 0;
      }
    }

    //-------------------------------------------------------------------------
    public static int SizeOfPixelFormat(PixelFormat format)
    {
      // Bytes per pixel: the 16-bit formats give 2 and Rgba gives 4. Any format not listed counts
      // as 0, so its textures add nothing to the tally.
      switch (format)
      {
        case PixelFormat.Rgba4444:
          return 2;
        case PixelFormat.Rgba:
          return 1 * 4;
        case PixelFormat.Rgb565:
          return 2;
        default:
          return 0;
      }
    }

    //-------------------------------------------------------------------------
    public static VertexBuffer CreateVertexBuffer(
        int vertexCount,
        int indexCount,
        params VertexFormat[] formats)
    {
      // Count allocation
      for (int i = 0; i < formats.Length; i++)
        m_allocSizes[(int)AllocationType.VertexBuffer] += (SizeOfVertexFormat(formats[i]) * vertexCount);

      // Count index buffer
      m_allocSizes[(int)AllocationType.VertexBuffer] += indexCount * 2;

      // Worked example: 100 vertices with Float2 and Float3 streams and 60 indices add 100*8 +
      // 100*12 + 60*2 = 2120 bytes.
      m_allocCounts[(int)AllocationType.VertexBuffer]++;

      m_allocsResident[(int)AllocationType.VertexBuffer]++;

      return new VertexBuffer(vertexCount, indexCount, formats);
    }

    //-------------------------------------------------------------------------
    public static VertexBuffer CreateVertexBuffer(
          int vertexCount,
          params VertexFormat[] formats)
    {
      // Count allocation
      for (int i = 0; i < formats.Length; i++)
        m_allocSizes[(int)AllocationType.VertexBuffer] += (SizeOfVertexFormat(formats[i]) * vertexCount);

	  // Same accounting as the indexed overload, with no index-buffer bytes added.
	  m_allocCounts[(int)AllocationType.VertexBuffer]++;

      m_allocsResident[(int)AllocationType.VertexBuffer]++;

      return new VertexBuffer(vertexCount, formats);
    }

    //-------------------------------------------------------------------------
    public static void DisposeVertexBuffer( VertexBuffer buffer )
    {
      // Count allocation
      for (int i = 0; i < buffer.Formats.Length; i++)
        m_allocSizes[(int)AllocationType.VertexBuffer] -= (SizeOfVertexFormat(buffer.Formats[i]) * buffer.VertexCount);

      // Count index buffer
      m_allocSizes[(int)AllocationType.VertexBuffer] -= buffer.IndexCount * 2;

      // Reverses the creation accounting using the buffer's own formats and counts, and leaves the
      // lifetime total in m_allocCounts as it was.
      m_allocsResident[(int)AllocationType.VertexBuffer]--;

      buffer.Dispose();
    }

    //-------------------------------------------------------------------------
    public static PSMTexture LoadTexture( string filename, PixelFormat format)
    {
      // Each load is logged both to the console and by appending to a debug file under /Documents.
      Console.WriteLine("Loaded texture " + filename + " with pixel format = " + format);
      File.AppendAllText("/Documents/debug.txt","Loaded texture " + filename + " with pixel format = " + format);
      PSMTexture texture = new PSMTexture( filename, false, format);

      // Set texture filtering
      texture.SetFilter(TextureFilterMode.Linear, TextureFilterMode.Linear, TextureFilterMode.Disabled);

      // Count allocation
      m_allocSizes[(int)AllocationType.Texture] += SizeOfPixelFormat(format) * texture.Width * texture.Height;

      // Size comes from the requested format, so a 256x256 Rgba texture adds 256*256*4 = 262144
      // bytes.
      m_allocCounts[(int)AllocationType.Texture]++;

      m_allocsResident[(int)AllocationType.Texture]++;

      return texture;
    }

    //-------------------------------------------------------------------------
    public static void DisposeTexture( ref PSMTexture texture )
    {
      // Count allocation
      m_allocSizes[(int)AllocationType.Texture] -= SizeOfPixelFormat(texture.Format) * texture.Width * texture.Height;

      // Subtracts using texture.Format rather than the format asked for at load, and the two must
      // match for the byte tally to return to its earlier value.
      m_allocsResident[(int)AllocationType.Texture]--;

      texture.Dispose();
      // Nulling through the ref parameter also clears the caller's variable, so that reference
      // can't be disposed or used a second time.
      texture = null;
    }

    //-------------------------------------------------------------------------
    public static void DumpToConsole()
    {
      Console.WriteLine("-- Allocation Tracker --");
      // Loops over every real category, Audio included, although no method here ever adds to
      // Audio.
      for (int i = 0; i < m_allocSizes.Length; i++)
        Console.WriteLine("\t" + GetSummaryString((AllocationType)i));
    }

    //-------------------------------------------------------------------------
    public static string GetSummaryString( AllocationType type )
    {
      // Sizes are shown in megabytes, so 2120 bytes prints as about 0.002mb.
      return  type.ToString()+ ": "+
              m_allocCounts[(int)type] + " total allocs, resident count = " +  
              m_allocsResident[(int)type] + " total size = "+ 
              ( m_allocSizes[(int)type] / 1024.0f / 1024.0f ) +"mb";
    }

    //-------------------------------------------------------------------------
    public static void ResetMemoryScopes()
    {
      s_memoryStats.Clear();
      s_scopes.Clear();
      // The heap is read without forcing a collection, so the figure includes garbage that has not
      // yet been collected.
      s_totalMemStats=(float)System.GC.GetTotalMemory(false);
    }
    
    //-------------------------------------------------------------------------
    public static void PushMemoryScope( string name )
    {
      MemoryScope l_scope      = new MemoryScope();
      // Snapshot of the managed heap at push time. The difference at pop is the scope's growth in
      // bytes, which can be negative if a collection ran in between.
      l_scope.m_memUsageStart  = (float)System.GC.GetTotalMemory(false);
      l_scope.m_name           = name;
      
      s_scopes.Add(l_scope);
    }

    //-------------------------------------------------------------------------
    public static void PopMemoryScope( string name )
    {
      int index = -1;
      // The loop stops at the first match, so when names are duplicated the oldest scope with that
      // name is the one popped.
      for( int i = 0; i < s_scopes.Count && index == -1; ++i )
      {
        if( s_scopes[i].m_name == name )
          index = i;
      } 
      
      // Popping a name that was never pushed, or was already popped, throws instead of recording
      // anything.
      if( index == -1 )
        throw new System.Exception("No scope added called "+name);
      
      // Records "name: megabytes grown", so a rise of 1048576 bytes prints as 1.
      s_memoryStats.AppendLine(s_scopes[index].m_name +": "+ ((System.GC.GetTotalMemory(false)-s_scopes[index].m_memUsageStart)/1024.0f/1024.0f));
      s_scopes.RemoveAt(index);
    }

    //-------------------------------------------------------------------------
    public static void PrintMemoryStats()
    {
    }
  }
}
