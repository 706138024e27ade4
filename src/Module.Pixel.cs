// Module: the pixel value under the held left button.
internal partial class Module
{
	// The point of a mouse message: lp's low and high words.
	public static tagPOINT PointOf(nint lp)
	{
		tagPOINT point;
		point.x = (short)lp;
		point.y = (short)((uint)lp >> 16);
		return point;
	}

	public static unsafe void OnLButtonDown(tagPOINT pt)
	{
		tagRECT client;
		GetClientRect(MainWindow, &client);
		if (TheBitmap == null || pt.x < 0 || pt.y < 0 || pt.x >= client.right || pt.y >= client.bottom)
		{
			return;
		}

		long column = pt.x * imageSzH / client.right;
		long row = imageSzV - 1 - pt.y * imageSzV / client.bottom;
		sbyte* text = stackalloc sbyte[64];
		_gcvt(gDoubleBuffer[row * imageSzH + column], 10, text);
		SetWindowTextA(ToolTipWindow, text);
		tagPOINT corner = pt;
		ClientToScreen(MainWindow, &corner);
		SetWindowPos(ToolTipWindow, null, corner.x + 16, corner.y, 80, 20, 84u);
	}
}
