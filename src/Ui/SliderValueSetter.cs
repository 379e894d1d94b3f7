/*
 * Declares the callback type that a slider calls with a new float value.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Audio;

namespace Ui
{
	public delegate void SliderValueSetter(float val);
}
