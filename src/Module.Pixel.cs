using System;

// Module: the pixel value under the held left button.
internal partial class Module
{
	public static unsafe void OnLButtonDown(tagPOINT pt)
	{
	}
}
