/*
 * Holds up to eight draw batches for one mesh and draws them through the render engine. AddBatch
 * fills the next free slot and enables it. The Enable, Disable and blend setters change per-batch
 * flag bits by index, and DoRender reads those bits to pick a blend mode before each draw.
 * DoRender and RenderBatch both draw from the shared Evteto.Meshes.s_vertexBuffer: an indexed draw
 * when that buffer has indices, a vertex-offset draw otherwise.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Evteto;

namespace Render
{
    ////! Mesh definition
    public class Mesh
    {
        ////! A mesh batch
        public class Batch
        {
            public PrimType m_primType;              // Type of primitive in batch
            public ushort m_numPrims;              // Number of primitives in batch
            public VertexBuffer m_vertexBuffer;          // Vertex buffer
            public ushort m_vertexIndex;              // offset index for first vertex
            public ushort m_indexIndex;              // offset index for first index
            public Bits.Flags16 m_flags = new Bits.Flags16();                  // Flags
        };
        private const uint MAX_BATCHES = 8;

        /// <summary>
        /// Bit values for Batch.m_flags. The two blend bits are independent of each other; when
        /// both are set, DoRender treats the batch as alpha blended.
        /// </summary>
        public const int FLAG_ENABLED = 0x0001;
        public const int FLAG_BLEND_ALPHA = 0x0002;
        public const int FLAG_BLEND_SOLID = 0x0004;
        public uint m_numBatches;
        /// <summary>
        /// Slots from m_numBatches upward stay null, so the per-index methods must only be given
        /// indexes of batches already added.
        /// </summary>
        public Batch[] m_batch = new Batch[MAX_BATCHES];

    ////! Constructor for mesh
     public Mesh()
     {
      m_numBatches = 0;
     }

    ////! Get number of batches in this mesh
     public uint GetNumBatches()
     {
        return m_numBatches;
     }

     public void Enable(uint aBatchIndex)
     {
        Enable(aBatchIndex,true);
     }

     public void Disable(uint aBatchIndex)
     {
        Enable(aBatchIndex,false);
     }

     /// <summary>
     /// Sets or clears only the enabled bit. A disabled batch is skipped by DoRender but still
     /// drawn by RenderBatch.
     /// </summary>
     public void Enable(uint aBatchIndex, bool aSetting)
     {
        m_batch[aBatchIndex].m_flags.Set(FLAG_ENABLED, aSetting );
     }

     public void SetBlendAlpha(uint aBatchIndex)
     {
        // Sets the alpha bit without clearing the solid bit; DoRender tests alpha first.
        m_batch[aBatchIndex].m_flags.Set(FLAG_BLEND_ALPHA);
     }

     public void SetBlendSolid(uint aBatchIndex)
     {
        // Sets the solid bit without clearing the alpha bit, so it has no effect in DoRender if
        // alpha is also set.
        m_batch[aBatchIndex].m_flags.Set(FLAG_BLEND_SOLID);
     }

     public bool IsEnabled(uint aBatchIndex)
     {
        return m_batch[aBatchIndex].m_flags.Test(FLAG_ENABLED);
     }

     public bool IsBlendAlpha(uint aBatchIndex)
     {
        return m_batch[aBatchIndex].m_flags.Test(FLAG_BLEND_ALPHA);
     }
     public bool IsBlendSolid(uint aBatchIndex)
     {
        return m_batch[aBatchIndex].m_flags.Test(FLAG_BLEND_SOLID);
     }

    ////! Initialise the mesh
     public void Initialise(PrimType aType, int aNumPrims, VertexBuffer aVertBuffer, int aVertIndex)
     {
        Initialise(aType, aNumPrims, aVertBuffer, aVertIndex, 0);
     }

    ////! Initialise the mesh
     public void Initialise(PrimType aType, int aNumPrims, VertexBuffer aVertBuffer, int aVertIndex, int anIndexIndex)
     {
        // Only adds a batch, so calling Initialise again adds a second batch rather than replacing
        // the first.
        AddBatch(aType, aNumPrims, aVertBuffer, aVertIndex, anIndexIndex);
     }

    ////! Add a batch to the mesh
     public uint AddBatch(PrimType aType, int aNumPrims, VertexBuffer aVertBuffer, int aVertIndex)
     {
         return AddBatch(aType, aNumPrims, aVertBuffer, aVertIndex, 0);
     }

    ////! Add a batch to the mesh
     public uint AddBatch(PrimType aType, int aNumPrims, VertexBuffer aVertBuffer, int aVertIndex, int anIndexIndex)
     {
        // Once all eight slots are used, nothing is added and 0 is returned, the same value as the
        // first batch's index.
        uint batchIndex = 0;
        if(m_numBatches < MAX_BATCHES)
        {
            batchIndex = m_numBatches;
            m_numBatches++;
            m_batch[batchIndex] = new Batch();
            m_batch[batchIndex].m_primType = aType;
            // Assigning the raw flags replaces every bit, so a new batch is enabled with neither
            // blend bit set, which DoRender draws with alpha blending.
            m_batch[batchIndex].m_flags.m_flags = FLAG_ENABLED;
            // The ushort casts keep only the low 16 bits of the count and offsets; for example,
            // 70000 becomes 4464.
            m_batch[batchIndex].m_numPrims = (ushort)aNumPrims;
            m_batch[batchIndex].m_vertexBuffer = aVertBuffer;
            m_batch[batchIndex].m_vertexIndex = (ushort)aVertIndex;
            m_batch[batchIndex].m_indexIndex = (ushort)anIndexIndex;
        }

        return batchIndex;
     }

    ////! Render the mesh
     public void DoRender()
     {
        // PopScope is called whether or not PushScope returned true.
        if(Profiler.PushScope("Render MeshBatch DoRender"))
        {
        for (uint batchLoop = 0; batchLoop < m_numBatches; batchLoop++)
        {
            Batch b = m_batch[batchLoop];
            // Batches with no primitives or with the enabled bit cleared are skipped without
            // touching the blend state.
            if ((b.m_numPrims > 0) && (b.m_flags.Test(FLAG_ENABLED)))
            {
                // Alpha wins over solid, and a batch with neither bit also gets alpha blending.
                if(b.m_flags.Test(FLAG_BLEND_ALPHA))
                {
                    Globals.RenderEngine().SetBlend(Blend.BLEND_ALPHA);
                }
               	else if(b.m_flags.Test(FLAG_BLEND_SOLID))
                {
                    Globals.RenderEngine().SetBlend(Blend.BLEND_NONE);
                }
                else
                {
                    Globals.RenderEngine().SetBlend(Blend.BLEND_ALPHA);
                }

                // An index count above 0 selects the indexed draw starting at m_indexIndex;
                // otherwise the draw starts at vertex m_vertexIndex.
                if (Evteto.Meshes.s_vertexBuffer.IndexCount > 0)
                {
                    Globals.RenderEngine().Render(b.m_primType, Evteto.Meshes.s_vertexBuffer, b.m_numPrims, 0, b.m_indexIndex);
                }
                else
                {
                    Globals.RenderEngine().Render(b.m_primType, Evteto.Meshes.s_vertexBuffer, b.m_numPrims, b.m_vertexIndex);
                }
            }
        }
        }
        Profiler.PopScope();
     }

    ////! Render the mesh
    public void RenderBatch(uint aBatchIndex)
    {
        if(Profiler.PushScope("RenderBatch MeshBatch"))
        {
            // Draws one batch without checking its enabled bit or primitive count and without
            // setting a blend mode, so it uses whatever blend was set last.
            Batch b = m_batch[aBatchIndex];

            if (Evteto.Meshes.s_vertexBuffer.IndexCount > 0)
            {
                Globals.RenderEngine().Render(b.m_primType, Evteto.Meshes.s_vertexBuffer, b.m_numPrims, 0, b.m_indexIndex);
            }
            else
            {
                Globals.RenderEngine().Render(b.m_primType, Evteto.Meshes.s_vertexBuffer, b.m_numPrims, b.m_vertexIndex);
            }
        }
        Profiler.PopScope();
    }
};
}
