// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Graphics.ShaderProgram: opens no
// shader file; bindings and uniform values go nowhere.
using System;

namespace Sce.PlayStation.Core.Graphics
{
	public class ShaderProgram : IDisposable
	{
		public ShaderProgram(string aFilename) { }

		public void SetUniformBinding(int anIndex, string aName) { }
		public void SetAttributeBinding(int anIndex, string aName) { }
		public void SetUniformValue(int anIndex, ref Matrix4 aValue) { }
		public void SetUniformValue(int anIndex, float[] aValue) { }

		public void Dispose() { }
	}
}
