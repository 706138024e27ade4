using System;

// Module: opening a FITS file, showing its image, and its brightness and contrast.
internal partial class Module
{
	public static unsafe void fa(int count, void* buffer)
	{
	}
}
