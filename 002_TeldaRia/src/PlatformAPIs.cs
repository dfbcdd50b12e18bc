/*
 * Declares the native AlphaBlend function from coredll.dll, which blends a source device-context
 * rectangle onto a destination rectangle.
 */
using System;
using System.Runtime.InteropServices;

namespace TeldaRia
{
	public class PlatformAPIs
	{
		[DllImport("coredll.dll")]
		public static extern int AlphaBlend(IntPtr hdcDest, int xDest, int yDest,
			int cxDest, int cyDest, IntPtr hdcSrc, int xSrc, int ySrc,
			int cxSrc, int cySrc, BlendFunction blendFunction);
	}
}
