/*
 * Keeps a fixed table of texture pages and builds each page's frame meshes as triangle strips.
 * Their positions and UVs are appended, two floats per vertex, to two shared lists. AddPage and
 * AddFrame append geometry through CreateQuadMesh or CreatePolyMesh and record the float offset
 * where each batch starts. Finalise rebuilds the one shared vertex buffer from both lists, so
 * geometry appended since the last Finalise is not in the buffer until it runs again. RemovePage
 * cuts a page's floats out, shifts later offsets through ResetVertexIndexs and calls Finalise.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Evteto.GameFiles;
namespace Evteto
{
	public class Meshes
	{
		public static int MAX_PAGES		= 16;
		public static VertexBuffer s_vertexBuffer;  

		/// <summary>
		/// Stored by value in s_pages, so every update writes through s_pages[index] rather than
		/// through a local copy.
		/// </summary>
		public struct PageEntry
		{
			/// <summary>
			/// An id of 0 marks a free slot; FindEmptyIndex searches for it.
			/// </summary>
			public uint m_id;
			public Render.TexturePage m_texturePage;
			public Render.Mesh[] m_meshes;
			/// <summary>
			/// Set to the page's frame count; RemovePage and ResetVertexIndexs walk this many
			/// meshes.
			/// </summary>
			public uint m_numMeshes;
			public bool m_isLoaded;
		}

		public static PageEntry[] s_pages = new PageEntry[MAX_PAGES];

		/// <summary>
		/// Both lists grow together by two floats per vertex, so one index addresses the same
		/// vertex in each; the float count of s_pos is the offset handed to each new batch.
		/// </summary>
		static List<float> s_uvs = new List<float>();
		public static List<float> s_pos = new List<float>();

		public struct MeshVert
		{
			public float[] m_pos2;
			public float[] m_uv;
		};

		private static bool FINALISED = false;

		public static void Initialise()
		{
		}

		/// <summary>
		/// Returns -1 when all MAX_PAGES slots hold an id, in which case AddPage adds nothing.
		/// </summary>
		public static int FindEmptyIndex()
		{
			for (int i = 0; i < MAX_PAGES; ++i)
				if (s_pages[i].m_id == 0)
					return i;
			return -1;
		}

		public static int FindPage( uint anId )
		{
			for (int i = 0; i < MAX_PAGES; ++i)
				if (s_pages[i].m_id == anId)
					return i;
			return -1;
		}

		public static int CreateQuadMesh( Render.TexturePage.Frame locFrame )
		{
			// For offset (4,6) and size (16,8), the far corner is (20,14).
			Vector2 offset	= locFrame.m_offset.Clone();
			Vector2 byypos	= locFrame.m_offset + locFrame.m_size; 
			Vector2 uv0		= locFrame.m_uv0.Clone();
			Vector2 uv1		= locFrame.m_uv1.Clone();

			// Counts floats, not vertices: with three quads already added this is 24.
			int offsetIdx  	= s_pos.Count;


//Matches up q with p. 
//[0]	[2]
//[1]	[3]
	s_uvs.Add( uv0.X ); s_uvs.Add( uv0.Y );
    s_uvs.Add( uv1.X ); s_uvs.Add( uv0.Y );
    s_uvs.Add( uv0.X ); s_uvs.Add( uv1.Y );
    s_uvs.Add( uv1.X ); s_uvs.Add( uv1.Y );
		
		// Same corner order as the UVs, so the nth position pair gets the nth uv pair; with the
		// numbers above the corners are (4,6), (20,6), (4,14), (20,14), and the strip triangles
		// 0-1-2 and 1-2-3 cover the rectangle.
		s_pos.Add( offset.X );	s_pos.Add( offset.Y );
    	s_pos.Add( byypos.X );	s_pos.Add( offset.Y );
    	s_pos.Add( offset.X );	s_pos.Add( byypos.Y );
    	s_pos.Add( byypos.X );	s_pos.Add( byypos.Y );

		return offsetIdx;
	}	

		/// <summary>
		/// Any earlier buffer is disposed and a new one is sized to every vertex gathered so far,
		/// including those of pages added after the last call.
		/// </summary>
		public static void Finalise()
		{
			if (s_vertexBuffer != null)
				AllocationTracker.DisposeVertexBuffer(s_vertexBuffer);
			
			// Equals s_pos.Count/2 only because every append adds one pair to each list.
			int numVerts = s_uvs.Count/2;

		 	s_vertexBuffer = AllocationTracker.CreateVertexBuffer(numVerts, VertexFormat.Float2, VertexFormat.None, VertexFormat.Float2);
			// Streams 0 and 2 are the two Float2 slots of the format above.
			s_vertexBuffer.SetVertices(0, s_pos.ToArray());
		    s_vertexBuffer.SetVertices(2, s_uvs.ToArray());
		
			FINALISED = true;
		}

		public static int CreatePolyMesh(Render.TexturePage.Frame locFrame, MeshIniFile.Entry locEntry)
		{
			// Taken before the loop, so it points at this entry's first vertex.
			int offsetIdx  	= s_pos.Count;

			PSMTexture tex  = locFrame.m_texture;
			Vector2 offset	= locFrame.m_offset.Clone();
			Vector2 pixelSize= new Vector2( (float)tex.Width, (float)tex.Height);
			// UV origin in pixels: a 256x128 texture with uv0 (0.5,0.25) gives (128,32).
			Vector2 uv0		= pixelSize * locFrame.m_uv0;

		for (int verIdx = 0; verIdx < locEntry.m_numVerts; ++verIdx)
		{
			Vector2 vert = locEntry.m_verts[verIdx].Clone();
			
			//==Uvs.
			//------------------------------------------------------------------
			//Get the uv offset for each vert relative to the current frame in texture space. 
			Vector2 uvp = uv0 + vert;
			//Relationship between pixel space and texture space. PP/T = UVp
			uvp /= pixelSize;
			//Bound our pixels in texture space.
			uvp.X = Utils.Clamp( 0.0f, uvp.X, 1.0f );
			// Continuing that example, vert (10,8) gives (138,40)/(256,128) = (0.5390625,0.3125);
			// points past the texture edge clamp to 0 or 1.
			uvp.Y = Utils.Clamp( 0.0f, uvp.Y, 1.0f );
			
			//==Pos.
			//------------------------------------------------------------------
			//Some items may have drawing offsets from the frame.
			vert += offset;
			
			// The position uses the frame's drawing offset, but the UV does not.
			s_pos.Add( vert.X );	s_pos.Add( vert.Y );
			s_uvs.Add( uvp.X );		s_uvs.Add( uvp.Y );
		}

		return offsetIdx;
	}

		public static void AddPage( uint anId, Render.TexturePage aPage )
		{		
			AddPage( anId, aPage, null );
		}
		
		/// <summary>
		/// Builds a one-quad mesh only for a frame without one; a frame that already has a mesh is
		/// left unchanged.
		/// </summary>
		public static void AddFrame( Render.TexturePage.Frame aFrame )
		{
			Initialise();
			
			if (aFrame.m_mesh == null)
			{
				aFrame.m_mesh = new Render.Mesh();
				aFrame.m_mesh.Initialise( Render.PrimType.PRIM_TRIANGLE_STRIP, 2, s_vertexBuffer, CreateQuadMesh( aFrame ) );
			}
		}

		public static void AddPage( uint anId, Render.TexturePage aPage, string aMeshIniFile )
		{
			#region Load Page Entry
			Initialise();
			//Load page.
			int pageIndex = FindPage( anId );
			// A page already in the table gets its stored meshes back without new geometry; this
			// needs the page to have no more frames than m_meshes holds.
			if ( pageIndex >= 0 )
			{
				s_pages[pageIndex].m_texturePage	= aPage;
				s_pages[pageIndex].m_isLoaded		= true;

 					for (uint f = 0; f < aPage.GetNumFrames(); ++f)
  					{	
  						Render.TexturePage.Frame locFrame = aPage.GetFrame( f );
						locFrame.m_mesh = s_pages[pageIndex].m_meshes[f];
  					}
			}
			else
			{
				int addIndex	= FindEmptyIndex(); 
				if (addIndex >= 0)
				{
					Render.Mesh[] meshes	= new Render.Mesh[aPage.GetNumFrames()];
					s_pages[addIndex].m_id				= anId;
					s_pages[addIndex].m_texturePage		= aPage;
					s_pages[addIndex].m_meshes			= meshes;
					s_pages[addIndex].m_numMeshes		= aPage.GetNumFrames();
					s_pages[addIndex].m_isLoaded		= true;
					
					//No file passed, just make some quads.
					if (String.IsNullOrEmpty(aMeshIniFile) == true)
					{
						for (uint f = 0; f < aPage.GetNumFrames(); ++f)
						{
						 	Render.TexturePage.Frame locFrame  	= aPage.GetFrame( f );
							int offsetIdx						= CreateQuadMesh( locFrame );
						
							meshes[f] = new Render.Mesh();
							// Two strip primitives are the quad's four vertices.
							meshes[f].Initialise( Render.PrimType.PRIM_TRIANGLE_STRIP, 2, s_vertexBuffer, offsetIdx );
							locFrame.m_mesh = meshes[f];
			  			}
					}
					else
					{
						//Else load the meshes file.
						MeshIniFile meshIniFile = new MeshIniFile(aMeshIniFile);
						meshIniFile.Process();
						
						//Loop through the pages.
						for (uint f = 0; f < aPage.GetNumFrames(); ++f)
						{
							//Get the mesh and frame.
							meshes[f] = new Render.Mesh();
							Render.TexturePage.Frame locFrame = aPage.GetFrame(f);
							
							//Search for a mesh of the frame name.
							int iniFrameIdx = meshIniFile.FindFrame( locFrame.m_name );

							//Found a mesh.
							if (iniFrameIdx >= 0)
							{
								iniFrameIdx = meshIniFile.FindFrame( locFrame.m_name );
								// Every ini entry with this frame name becomes its own batch in
								// the same mesh.
								for (; iniFrameIdx >= 0; iniFrameIdx = meshIniFile.FindNextFrame( iniFrameIdx, locFrame.m_name ))
								{
									MeshIniFile.Entry entry = meshIniFile.GetEntry(iniFrameIdx);
									//Make sure it contains some verts first.
									if (entry.m_numVerts != 0)
									{
										switch (entry.m_meshType) 
										{
											case MeshIniFile.MeshTypeEnum.MESH_TYPE_SOLID:
												int										offsetIdx		= CreatePolyMesh( locFrame, entry );
												// A strip of n vertices draws n - 2 triangles, so 6
												// outline points give 4.
												int										numVerts		= entry.m_numVerts - 2;
												uint									batchId			= meshes[f].AddBatch( Render.PrimType.PRIM_TRIANGLE_STRIP, numVerts, s_vertexBuffer, offsetIdx );
															   							meshes[f].SetBlendSolid( batchId );
												// Goes on to the next matching entry; entries of any
												// other mesh type add neither geometry nor a batch.
												continue;
											case MeshIniFile.MeshTypeEnum.MESH_TYPE_ALPHA:
												int										offsetIdx2		= CreatePolyMesh( locFrame, entry );
												int										numVerts2		= entry.m_numVerts - 2;
												uint									batchId2		= meshes[f].AddBatch( Render.PrimType.PRIM_TRIANGLE_STRIP, numVerts2, s_vertexBuffer, offsetIdx2 );
															   							meshes[f].SetBlendAlpha( batchId2 );
												continue;
										}
									}
								}
							}
							else
							{
								//Couldn't find a match so make a quad mesh.
								int									offsetIdx	= CreateQuadMesh( locFrame );
									  								// The fallback quad's batch gets no blend call,
									  								// unlike the ini batches.
									  								uint								batchId		= meshes[f].AddBatch( Render.PrimType.PRIM_TRIANGLE_STRIP, 2, s_vertexBuffer, offsetIdx );
							}
							locFrame.m_mesh		= meshes[f];
						}						
					}
				}
			}
			#endregion
		}
		
		/// <summary>
		/// The slot is freed before its batches are walked, but m_meshes and m_numMeshes stay set
		/// so the walk can still read them.
		/// </summary>
		public static void RemovePage( uint anId )
		{			
			int pageIndex = FindPage( anId );
			
			if ( pageIndex >= 0 )
			{
				s_pages[pageIndex].m_texturePage	= null;
				s_pages[pageIndex].m_isLoaded		= false;
				s_pages[pageIndex].m_id				= 0;

				// Batches that share a start offset have their floats removed only once.
				var seenAlready = new List<int>();

				// The page's batches are walked from the last one back, so cutting one out shifts
				// only data above it and the offsets still to be walked stay as they are.
				for (int mesh = (int)s_pages[pageIndex].m_numMeshes - 1; mesh >= 0; --mesh)
				{
					for (int batch = (int)s_pages[pageIndex].m_meshes[mesh].m_numBatches - 1; batch >= 0; --batch)
					{
						if (!seenAlready.Contains((int)s_pages[pageIndex].m_meshes[mesh].m_batch[batch].m_vertexIndex))
						{
							// A strip of n primitives has n + 2 vertices of two floats each: 8
							// floats for a quad, m_numVerts * 2 for a CreatePolyMesh batch.
							int numFloats = (s_pages[pageIndex].m_meshes[mesh].m_batch[batch].m_numPrims + 2) * 2;
							s_pos.RemoveRange((int)s_pages[pageIndex].m_meshes[mesh].m_batch[batch].m_vertexIndex, numFloats);
							s_uvs.RemoveRange((int)s_pages[pageIndex].m_meshes[mesh].m_batch[batch].m_vertexIndex, numFloats);
							seenAlready.Add((int)s_pages[pageIndex].m_meshes[mesh].m_batch[batch].m_vertexIndex);
							// Once the floats are cut out, every later offset shifts down. For a
							// batch at start+3 the shift is min(3, numFloats) = 3, landing it on
							// start.
							ResetVertexIndexs((ushort)numFloats, (int)s_pages[pageIndex].m_meshes[mesh].m_batch[batch].m_vertexIndex);
						}
					}
				}
				// Rebuilds the vertex buffer so it matches the shortened lists.
				Finalise();
			}
		}

		/// <summary>
		/// Offsets below startIndex are kept. Those inside the removed span clamp to startIndex,
		/// and those past it drop by the full adjustment. With start 16 and adjustment 8, 8 stays,
		/// 16 stays, 24 becomes 16 and 40 becomes 32.
		/// </summary>
		public static void ResetVertexIndexs(ushort adjustment, int startIndex)
		{
			for (uint pageEntry = 0; pageEntry < s_pages.Length; ++pageEntry)
			{
				for (int mesh = 0; mesh < s_pages[pageEntry].m_numMeshes; ++mesh)
				{
					for (int batch = 0; batch < s_pages[pageEntry].m_meshes[mesh].m_numBatches; ++batch)
					{
						int newIndex = (int)s_pages[pageEntry].m_meshes[mesh].m_batch[batch].m_vertexIndex - startIndex;
						
						if (newIndex >= 0)
						{
							s_pages[pageEntry].m_meshes[mesh].m_batch[batch].m_vertexIndex -= (ushort)Math.Min(newIndex, (int)adjustment);
						}
					}
				}
			}
		}
	}
}
