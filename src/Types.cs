/*
 * Declares the native handles and structures that the Module parts pass to Win32 by pointer. Each
 * handle kind is an empty struct used only as a pointer target, so a window handle and a device
 * context are different pointer types. The other structs list their fields in native order, which
 * C# keeps for structs by default.
 */
using System;

// The native types that Module.cs names: Win32's handles and structures, ATL's CString and MFC's classes.

public struct HWND__ { }
public struct HDC__ { }
public struct HMENU__ { }
public struct HINSTANCE__ { }
public struct HICON__ { }
public struct HBITMAP__ { }
public struct HBRUSH__ { }
public struct HRGN__ { }
public struct HFONT__ { }

public struct tagRECT
{
	public int left;
	public int top;
	public int right;
	public int bottom;
}

public struct tagPOINT
{
	public int x;
	public int y;
}

public struct tagSIZE
{
	public int cx;
	public int cy;
}

public unsafe struct tagMSG
{
	public HWND__* hwnd;
	public uint message;
	public uint wParam;
	public nint lParam;
	public uint time;
	public tagPOINT pt;
}

public unsafe struct tagWNDCLASSA
{
	public uint style;
	public IntPtr lpfnWndProc;
	public int cbClsExtra;
	public int cbWndExtra;
	public HINSTANCE__* hInstance;
	public HICON__* hIcon;
	public HICON__* hCursor;
	public HBRUSH__* hbrBackground;
	public sbyte* lpszMenuName;
	public sbyte* lpszClassName;
}

public unsafe struct tagPAINTSTRUCT
{
	public HDC__* hdc;
	public int fErase;
	public tagRECT rcPaint;
	public int fRestore;
	public int fIncUpdate;
	public fixed byte rgbReserved[32];
}

public struct tagTEXTMETRICA
{
	public int tmHeight;
	public int tmAscent;
	public int tmDescent;
	public int tmInternalLeading;
	public int tmExternalLeading;
	public int tmAveCharWidth;
	public int tmMaxCharWidth;
	public int tmWeight;
	public int tmOverhang;
	public int tmDigitizedAspectX;
	public int tmDigitizedAspectY;
	public byte tmFirstChar;
	public byte tmLastChar;
	public byte tmDefaultChar;
	public byte tmBreakChar;
	public byte tmItalic;
	public byte tmUnderlined;
	public byte tmStruckOut;
	public byte tmPitchAndFamily;
	public byte tmCharSet;
}

/// <summary>
/// Callers set cbSize to this struct's size and fMask to the fields they want before each
/// GetScrollInfo or SetScrollInfo call.
/// </summary>
public struct tagSCROLLINFO
{
	public uint cbSize;
	public uint fMask;
	public int nMin;
	public int nMax;
	public uint nPage;
	public int nPos;
	public int nTrackPos;
}

public struct tagBITMAPINFOHEADER
{
	public uint biSize;
	public int biWidth;
	/// <summary>
	/// A positive value means bottom-up rows, which is what DoRead uses.
	/// </summary>
	public int biHeight;
	public ushort biPlanes;
	public ushort biBitCount;
	public uint biCompression;
	public uint biSizeImage;
	public int biXPelsPerMeter;
	public int biYPelsPerMeter;
	public uint biClrUsed;
	public uint biClrImportant;
}

public struct tagBITMAPINFO
{
	public tagBITMAPINFOHEADER bmiHeader;
	public uint bmiColors;
}

public unsafe struct tagCOPYDATASTRUCT
{
	public nuint dwData;
	/// <summary>
	/// The byte count of the block lpData points to.
	/// </summary>
	public uint cbData;
	public void* lpData;
}

public struct tagWINDOWPLACEMENT { }
public struct _SECURITY_ATTRIBUTES { }
public struct _OSVERSIONINFOA { }

public struct CObject { }
public struct CArchive { }
public struct CGdiObject { }

namespace ATL
{
	public unsafe struct CSimpleStringT
	{
		public sbyte* m_pszData;
	}

	/// <summary>
	/// Sits directly before the characters, so a string's header is its character pointer cast to
	/// CStringData* minus one. CloneData shares data whose nRefs is zero or more and copies data
	/// whose nRefs is negative.
	/// </summary>
	public unsafe struct CStringData
	{
		public IAtlStringMgr* pStringMgr;
		public int nDataLength;
		public int nAllocLength;
		public int nRefs;
	}

	public struct IAtlStringMgr { }
}
