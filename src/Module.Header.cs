using System;

// Module: the FITS header window.
internal partial class Module
{
	public static unsafe void OnSizeH()
	{
	}

	public static unsafe void OnPaintH()
	{
	}

	public static unsafe int OnCopyDataH(nint lp)
	{
		return 0;
	}

	public static unsafe void OnAbout()
	{
	}

	public static unsafe void OnHScrollH(ushort code, ushort pos)
	{
	}

	public static unsafe void OnVScrollH(ushort code, ushort pos)
	{
	}
}
