/*
 * Shows the FITS header in its own window as rows of 80 characters, one card per row. SendHeader
 * sends WholeHeader to HeaderWindow in a copy-data structure. OnCopyDataH keeps its own copy in
 * CopyDataBufferH, counts the rows into headRow, sets both scroll ranges through OnSizeH and
 * scrolls both bars to their start. OnPaintH draws the rows that the scroll positions select. Each
 * scroll request goes through ScrollHeader, which clamps the position and asks for a repaint.
 */
using System;

// Module: the FITS header window.
internal partial class Module
{
	// Hands the header's cards to the header window, as any program could.
	public static unsafe void SendHeader()
	{
		tagCOPYDATASTRUCT copyData;
		copyData.dwData = 0;
		copyData.cbData = strlen(WholeHeader);
		copyData.lpData = WholeHeader;
		uint result;
		// Waits at most 1000 milliseconds for the header window to take the copy.
		SendMessageTimeoutA(HeaderWindow, 74u, (uint)(nint)MainWindow, (nint)(&copyData), 2u, 1000u, &result);
	}

	public static unsafe void HideHeader()
	{
		ShowWindow(HeaderWindow, 0);
		ShowWindow(bViewHeader, 5);
		ShowWindow(bHideHeader, 0);
		HeaderOn = 0;
	}

	public static unsafe void OnSizeH()
	{
		tagSCROLLINFO scroll = default;
		scroll.cbSize = (uint)sizeof(tagSCROLLINFO);
		scroll.fMask = 3u;
		// Bar 1, the one OnVScrollH moves, spans rows 0 to headRow - 1, and bar 0 spans the 80
		// columns.
		scroll.nMax = headRow - 1;
		scroll.nPage = (uint)linesClient;
		SetScrollInfo(HeaderWindow, 1, &scroll, 1);
		scroll.nMax = 79;
		scroll.nPage = (uint)charsClient;
		SetScrollInfo(HeaderWindow, 0, &scroll, 1);
	}

	public static unsafe void OnPaintH()
	{
		tagPAINTSTRUCT paint;
		tagSCROLLINFO vertical;
		tagSCROLLINFO horizontal;
		HDC__* dc = BeginPaint(HeaderWindow, &paint);
		vertical.cbSize = horizontal.cbSize = (uint)sizeof(tagSCROLLINFO);
		vertical.fMask = horizontal.fMask = 4u;
		GetScrollInfo(HeaderWindow, 1, &vertical);
		GetScrollInfo(HeaderWindow, 0, &horizontal);
		void* oldFont = SelectObject(dc, g_hfFont);
		for (int line = 0; CopyDataBufferH != null && line < linesClient && vertical.nPos + line < headRow; line++)
		{
			// With a horizontal position of 20, each row is drawn from its column 20 and is 60
			// characters long.
			TextOutA(dc, 0, line * cyChar, CopyDataBufferH + (vertical.nPos + line) * 80 + horizontal.nPos, 80 - horizontal.nPos);
		}

		SelectObject(dc, oldFont);
		EndPaint(HeaderWindow, &paint);
	}

	public static unsafe int OnCopyDataH(nint lp)
	{
		tagCOPYDATASTRUCT* copyData = (tagCOPYDATASTRUCT*)lp;
		if (CopyDataBufferH != null)
		{
			free(CopyDataBufferH);
		}

		CopyDataBufferH = (sbyte*)malloc(copyData->cbData + 1u);
		Buffer.MemoryCopy(copyData->lpData, CopyDataBufferH, copyData->cbData, copyData->cbData);
		// A last part-row of fewer than 80 bytes is not counted.
		headRow = (ushort)(copyData->cbData / 80u);
		OnSizeH();
		// Code 6 moves each bar to its minimum, so a new header opens at its first row and column.
		ScrollHeader(0, 6, 0);
		ScrollHeader(1, 6, 0);
		return 1;
	}

	public static unsafe void OnAbout()
	{
		MessageBoxA(HeaderWindow, AnsiText("FITS View shows a FITS image and its header."), AnsiText("About FITS View"), 0u);
	}

	public static unsafe void OnHScrollH(ushort code, ushort pos)
	{
		ScrollHeader(0, code, pos);
	}

	public static unsafe void OnVScrollH(ushort code, ushort pos)
	{
		ScrollHeader(1, code, pos);
	}

	// Moves a scroll bar of the header window as a scroll code asks, within its range, and draws the window again.
	public static unsafe void ScrollHeader(int bar, ushort code, ushort pos)
	{
		tagSCROLLINFO scroll;
		scroll.cbSize = (uint)sizeof(tagSCROLLINFO);
		scroll.fMask = 7u;
		GetScrollInfo(HeaderWindow, bar, &scroll);
		// With 46 rows and a 15-row page, the last position is 45 - 14 = 31.
		int last = scroll.nMax - Math.Max((int)scroll.nPage - 1, 0);
		int position = scroll.nPos;
		switch (code)
		{
			case 0:
				position = position - 1;
				break;
			case 1:
				position = position + 1;
				break;
			case 2:
				position = position - (int)scroll.nPage;
				break;
			case 3:
				position = position + (int)scroll.nPage;
				break;
			case 4:
			case 5:
				position = pos;
				break;
			case 6:
				position = scroll.nMin;
				break;
			case 7:
				position = last;
				break;
		}

		scroll.fMask = 4u;
		// A code not listed keeps the current position, and a line down at 31 stays at 31.
		scroll.nPos = Math.Max(scroll.nMin, Math.Min(position, last));
		SetScrollInfo(HeaderWindow, bar, &scroll, 1);
		InvalidateRect(HeaderWindow, null, 1);
	}
}
