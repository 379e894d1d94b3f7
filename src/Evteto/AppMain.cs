/*
 * Starts the program and runs the frame loop. Main creates the graphics context, draws the splash
 * image at once, loads the configuration and brings up the loader, render engine, input and app
 * manager. It then loops forever: it polls system events and input, updates the app, and renders
 * between RenderStart and RenderEnd, then sleeps to pad each pass to 30 ms. BuildBinaryIniFiles
 * separately turns every tier ini under the resources folder into a serialized binary copy under
 * Documents, raising IsBuildingBinaryIniFiles while it works.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Environment;

using Box2D.XNA;

using GameData = Evteto.GameData;
using PlayData = Evteto.PlayData;

namespace Evteto
{
	public class AppMain
	{
		public static GraphicsContext s_graphics;

		public static bool IsBuildingBinaryIniFiles
		{
			get { return m_buildingBinaryIni; }
		}
		static bool m_buildingBinaryIni = false;

		public static void Main(string[] args)
		{
			s_graphics = new GraphicsContext();
				
			// Puts the splash image on screen before the slower configuration and engine setup.
			ForceEvtetoLogoRender();

			// create start config
			new StartConfig();

			// open config.ini file
			new GameFiles.ConfigIniFile("config.ini");

			AsyncLoader.Initialise();

			Render.Engine lRenderEngine = new Render.Engine();
			lRenderEngine.Install();
			Input.Init();
			App.Manager.Create();

			Stopwatch lFrameTimer = new Stopwatch();
			while (true)
			{
				lFrameTimer.Start();
				SystemEvents.CheckEvents();
				Input.Update();
		
				if( !HandleFreezeFrame() )
				{
					Profiler.PushScope("Overall Update");
					App.Manager.Update();
					Profiler.PopScope();

					if (Render.Engine.GetEngine() != null)
					{
						Render.Engine.GetEngine().RenderStart();
						App.Manager.Render();
						Render.Engine.GetEngine().RenderEnd();
					}
				}
				else
				{
					// Sleep to prevent overworking the CPU while frozen
					System.Threading.Thread.Sleep(20);
				}

				lFrameTimer.Stop();

				// Don't overwork the device, sleep if we're running faster than target framerate.
				int setTimeStep = 30;
				// A pass that took 12 ms sleeps the remaining 18 ms; passes of 30 ms or more do
				// not sleep, which caps the loop near 33 passes per second.
				if (lFrameTimer.ElapsedMilliseconds < setTimeStep)
				{
					System.Threading.Thread.Sleep((int)(setTimeStep - lFrameTimer.ElapsedMilliseconds));
				}
				// Stopwatch.Start resumes from the accumulated time, so the reset makes each pass
				// measure from zero.
				lFrameTimer.Reset();
			}
		}

		public static void Update()
		{
			GamePadData lData = GamePad.GetData(0);
		}

		static void ForceEvtetoLogoRender()
		{
			// force Evteto logo to be rendered

			// Load the Texture
			Texture2D texture = new Texture2D("/Application/Resources/ui/splash.png", false);

			// Create a Vertex Buffer
			float[] positions0 = new float[] { 0.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, 1.0f, 0.0f, 0.0f, 1.0f, 1.0f, 0.0f };
			// The second stream holds texture coordinates and the third holds plain white colours,
			// one entry per each of the 4 vertices.
			float[] positions1 = new float[] { 0.0f, 0.0f, 0.0f, 1.0f, 1.0f, 0.0f, 1.0f, 1.0f};
			float[] positions2 = new float[] { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f,
											   1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f};
			ushort[] edges = new ushort[] { 0,	1,	2,	3 };
			VertexBuffer vertices = new VertexBuffer(4, 4,
				new VertexFormat[] { VertexFormat.Float3, VertexFormat.Float2, VertexFormat.Float4 });

			vertices.SetVertices(0, positions0);
			vertices.SetVertices(1, positions1);
			vertices.SetVertices(2, positions2);
			vertices.SetIndices(edges);

			s_graphics.SetVertexBuffer(0, vertices);

			// Set the Texture
			s_graphics.SetTexture(0, texture);

			// Create Shader (Bind Attribute Location)
			ShaderProgram _shaderProgram = new ShaderProgram("/Application/shaders/Sprite.cgx");
			_shaderProgram.SetUniformBinding(0, "u_WorldMatrix");

			ImageRect rect = s_graphics.Screen.Rectangle;
			float halfWidth = rect.Width;
			float halfHeight = rect.Height;
			// With halfWidth equal to rect.Width, the scales come out as 2 and -2, and with the
			// offset of (-1, 1) the unit quad maps to x from -1 to 1 and y from 1 down to -1. The
			// quad therefore fills the screen, with vertex y 0 at the top.
			Matrix4 orthographic = new Matrix4(halfWidth * 2 / rect.Width, 0.0f, 0.0f, 0.0f,
											0.0f, halfHeight * -2 / rect.Height, 0.0f, 0.0f,
	0.0f, 0.0f, 1.0f, 0.0f,
	-1.0f, 1.0f, 0.0f, 1.0f);

			// Set shader parameters  
			_shaderProgram.SetUniformValue(0, ref orthographic);

			// Set shader program
			s_graphics.SetShaderProgram(_shaderProgram);

			// Draw the polygons
			int frame = 0;
			// Draws the quad and presents it on two consecutive swaps.
			while (frame++ < 2)
			{
				s_graphics.DrawArrays(DrawMode.TriangleStrip, 0, 4);
				s_graphics.SwapBuffers();
			}

			// The GPU resources are released once presented; the image stays visible until the
			// main loop presents its next frame.
			texture.Dispose();
			vertices.Dispose();
			_shaderProgram.Dispose();
		}

		/// <summary>
		/// Returning true here would make the main loop skip update and render and sleep 20 ms
		/// instead.
		/// </summary>
		static bool HandleFreezeFrame()
		{
			// turned off by default
			return false;
		}

		public static void BuildBinaryIniFiles()
		{
			m_buildingBinaryIni = true;

			BuildBinaryIniFiles_Tier("/Application/Resources/env/tiers/");

			m_buildingBinaryIni = false;
		}
		/// <summary>
		/// Files are visited in ordinal name order, folders first and then files, so each gets a
		/// repeatable index. For example, folders tier1, tier10 and tier2 are visited in that
		/// order, and the file indices run on from 0 across all of them.
		/// </summary>
		static void BuildBinaryIniFiles_Tier(string path)
		{
			// Each tier ini gets the next index across all tier folders, in name order.
			uint lBaseFileIndex = 0;
			DirectoryInfo rootDirInfo = new DirectoryInfo(path);
			DirectoryInfo[] tierList = rootDirInfo.GetDirectories();
			Array.Sort(tierList, (a, b) => string.CompareOrdinal(a.Name, b.Name));
			foreach (var tierFolder in tierList)
			{
				FileInfo[] mapList = tierFolder.GetFiles("*.ini");
				Array.Sort(mapList, (a, b) => string.CompareOrdinal(a.Name, b.Name));
				foreach (var mapFile in mapList)
				{
					// get filename to load
					string load = mapFile.FullName.Substring("/Application/Resources/".Length);

					// setup tier ini data
					GameFiles.TierIniFile tier = new GameFiles.TierIniFile(load, lBaseFileIndex++);
					tier.Process();

					// save out
					string save = "/Documents/Resources_bin/" + load + ".bin";
					// Creates any missing folders under Documents before File.Create, which needs
					// the directory to exist.
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(save));
					using (FileStream stream = File.Create(save))
					{
						XSerializerTimings timings = new XSerializerTimings();
						XSerializer serializer = new XSerializer();
						serializer.Serialize(tier, stream, timings);
					}
				}
			}
		}
	}
}
