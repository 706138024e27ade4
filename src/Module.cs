/*
 * Declares native C runtime, MFC, user32 and gdi32 entry points and holds module-level routines of
 * a Win32 image display program that share global state. DoReadContinue dispatches raw samples in
 * gPixelBuffer on realbitpix to a converter that widens 8- or 16-bit values into doubles in
 * gDoubleBuffer, tracking minP, maxP and sumPV across planes, rows and columns. Display routines
 * toggle the main window's topmost state, recompute brightness and contrast steps and show the
 * header window. HeaderWndProc routes that window's size, paint, scroll, copy-data and system-menu
 * messages to handler routines. ExitInstance tears down the shared buffers, bitmaps and windows,
 * and HRESULT failures go through ThrowHResult, which chooses between an MFC memory exception and
 * an OLE exception.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using ATL;


internal partial class Module
{
	/// <summary>
	/// C runtime allocator. ExitInstance returns the shared pixel, header and copy buffers through
	/// free, so any buffer stored in those globals must come from this heap.
	/// </summary>
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* malloc(uint p0);

	/// <summary>
	/// Counterpart of malloc. A pointer must be released once only, and only if it came from
	/// malloc.
	/// </summary>
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void free(void* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _resetstkoflw();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InterlockedExchange(int* p0, int p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetACP();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetLocaleInfoA(uint p0, uint p1, sbyte* p2, int p3);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetThreadLocale();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetVersionExA(_OSVERSIONINFOA* p0);

	/// <summary>
	/// Raises an MFC OLE exception carrying the given HRESULT and does not return normally;
	/// ThrowHResult uses it for every code except out-of-memory.
	/// </summary>
	[DllImport("mfc140.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowOleException(int p0);

	/// <summary>
	/// Raises an MFC memory exception and does not return normally, so in ThrowHResult the OLE call
	/// after it is not reached for the out-of-memory code.
	/// </summary>
	[DllImport("mfc140.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowMemoryException();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetLastError();

	[DllImport("kernel32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InterlockedIncrement(int* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InterlockedDecrement(int* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DeleteGdiObject(CGdiObject* p0);

	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _close(int p0);

	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int read(int p0, void* p1, uint p2);

	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _filelength(int p0);

	/// <summary>
	/// Copies p2 bytes from p0 to p1, exchanging each adjacent pair of bytes. ConvertShortPixels
	/// passes the same pointer for source and destination, so the swap happens in place.
	/// </summary>
	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void swab(sbyte* p0, sbyte* p1, int p2);

	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe double atof(sbyte* p0);

	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int atoi(sbyte* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int strcmp(sbyte* p0, sbyte* p1);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int MessageBoxA(HWND__* p0, sbyte* p1, sbyte* p2, uint p3);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DestroyWindow(HWND__* p0);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int IsWindow(HWND__* p0);

	/// <summary>
	/// Frees a GDI object. ExitInstance uses it for the two bitmaps; stock objects such as g_hfFont
	/// should not be passed here.
	/// </summary>
	[DllImport("gdi32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DeleteObject(void* p0);

	[DllImport("gdi32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetTextMetricsA(HDC__* p0, tagTEXTMETRICA* p1);

	[DllImport("gdi32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* SelectObject(HDC__* p0, void* p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetObjectA(void* p0, int p1, void* p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HFONT__* CreateFontA(int p0, int p1, int p2, int p3, int p4, uint p5, uint p6, uint p7, uint p8, uint p9, uint p10, uint p11, uint p12, sbyte* p13);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int ReleaseDC(HWND__* p0, HDC__* p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetDeviceCaps(HDC__* p0, int p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int MulDiv(int p0, int p1, int p2);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HDC__* GetDC(HWND__* p0);

	[DllImport("gdi32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DeleteDC(HDC__* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RestoreDC(HDC__* p0, int p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SaveDC(HDC__* p0);

	[DllImport("gdi32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HDC__* CreateCompatibleDC(HDC__* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int FillRect(HDC__* p0, tagRECT* p1, HBRUSH__* p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HBRUSH__* CreatePatternBrush(HBITMAP__* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HBITMAP__* LoadBitmapA(HINSTANCE__* p0, sbyte* p1);

	[DllImport("gdi32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int StretchBlt(HDC__* p0, int p1, int p2, int p3, int p4, HDC__* p5, int p6, int p7, int p8, int p9, uint p10);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetStretchBltMode(HDC__* p0, int p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HBITMAP__* CreateCompatibleBitmap(HDC__* p0, int p1, int p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HICON__* LoadCursorA(HINSTANCE__* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HICON__* SetCursor(HICON__* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int LoadStringA(HINSTANCE__* p0, uint p1, sbyte* p2, int p3);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int InvalidateRect(HWND__* p0, tagRECT* p1, int p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void OutputDebugStringA(sbyte* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetForegroundWindow(HWND__* p0);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int ShowWindow(HWND__* p0, int p1);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int ReleaseCapture();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int PostMessageA(HWND__* p0, uint p1, uint p2, int p3);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint CheckMenuItem(HMENU__* p0, uint p1, uint p2);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HMENU__* GetSystemMenu(HWND__* p0, int p1);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetWindowPos(HWND__* p0, HWND__* p1, int p2, int p3, int p4, int p5, uint p6);

	/// <summary>
	/// With index -20 this returns the window's extended style bits, which OnOnTop reads to decide
	/// the topmost state.
	/// </summary>
	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetWindowLongA(HWND__* p0, int p1);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetScrollInfo(HWND__* p0, int p1, tagSCROLLINFO* p2, int p3);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetClientRect(HWND__* p0, tagRECT* p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetWindowRect(HWND__* p0, tagRECT* p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int RedrawWindow(HWND__* p0, tagRECT* p1, HRGN__* p2, uint p3);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetScrollPos(HWND__* p0, int p1, int p2, int p3);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetScrollInfo(HWND__* p0, int p1, tagSCROLLINFO* p2);

	/// <summary>
	/// Sends a message and waits at most p5 milliseconds; the receiver's reply is written through
	/// p6.
	/// </summary>
	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SendMessageTimeoutA(HWND__* p0, uint p1, uint p2, nint p3, uint p4, uint p5, uint* p6);

	[DllImport("gdi32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int TextOutA(HDC__* p0, int p1, int p2, sbyte* p3, int p4);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetTextExtentPoint32A(HDC__* p0, sbyte* p1, int p2, tagSIZE* p3);

	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint strlen(sbyte* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetSysColor(int p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint SetBkColor(HDC__* p0, uint p1);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int ClientToScreen(HWND__* p0, tagPOINT* p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int BitBlt(HDC__* p0, int p1, int p2, int p3, int p4, HDC__* p5, int p6, int p7, uint p8);

	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe sbyte* _gcvt(double p0, int p1, sbyte* p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe IAtlStringMgr* AfxGetStringManager();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void delete(void* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int IsIconic(HWND__* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* CreateMutexA(_SECURITY_ATTRIBUTES* p0, int p1, sbyte* p2);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetWindowPlacement(HWND__* p0, tagWINDOWPLACEMENT* p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetWindowPlacement(HWND__* p0, tagWINDOWPLACEMENT* p1);

	[DllImport("gdi32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HBITMAP__* CreateDIBSection(HDC__* p0, tagBITMAPINFO* p1, uint p2, void** p3, void* p4, uint p5);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetWindowTextA(HWND__* p0, sbyte* p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double floor(double p0);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HWND__* SetCapture(HWND__* p0);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HWND__* GetCapture();

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int EndPaint(HWND__* p0, tagPAINTSTRUCT* p1);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HDC__* BeginPaint(HWND__* p0, tagPAINTSTRUCT* p1);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DestroyMenu(HMENU__* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int TrackPopupMenu(HMENU__* p0, uint p1, int p2, int p3, int p4, HWND__* p5, tagRECT* p6);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int AppendMenuA(HMENU__* p0, uint p1, uint p2, sbyte* p3);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HMENU__* CreatePopupMenu();

	/// <summary>
	/// Default handling for any message HeaderWndProc does not consume itself.
	/// </summary>
	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DefWindowProcA(HWND__* p0, uint p1, uint p2, nint p3);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void PostQuitMessage(int p0);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HWND__* CreateWindowExA(uint p0, sbyte* p1, sbyte* p2, uint p3, int p4, int p5, int p6, int p7, HWND__* p8, HMENU__* p9, HINSTANCE__* p10, void* p11);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe ushort RegisterClassA(tagWNDCLASSA* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe HICON__* LoadIconA(HINSTANCE__* p0, sbyte* p1);

	/// <summary>
	/// Returns a system-owned stock object; the caller must cast it to the expected handle type and
	/// must not delete it.
	/// </summary>
	[DllImport("gdi32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* GetStockObject(int p0);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int DispatchMessageA(tagMSG* p0);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int GetMessageA(tagMSG* p0, HWND__* p1, uint p2, uint p3);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int GetSystemMetrics(int p0);

	[DllImport("user32.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe uint RegisterWindowMessageA(sbyte* p0);

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void InvokeNativeRoutine();

	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint _WinMainCRTStartup();

	/// <summary>
	/// Returns the constant 3, which Win32 defines as the current thread's ANSI code page, so
	/// conversions follow the thread locale rather than the system code page.
	/// </summary>
	public static uint GetConversionCodePage()
	{
		return 3u;
	}

	/// <summary>
	/// Turns an HRESULT into an MFC exception. The out-of-memory HRESULT, the same code
	/// ThrowOutOfMemory passes, gets a memory exception. Any other value, including success codes,
	/// becomes an OLE exception carrying hr.
	/// </summary>
	public static void ThrowHResult(int hr)
	{
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}

		AfxThrowOleException(hr);
	}

	public static unsafe void SerializeObject(CObject* obj, CArchive* archive)
	{
	}

	/// <summary>
	/// Stock object 17 is the default GUI font. Because it is a stock object, g_hfFont must not be
	/// released with DeleteObject.
	/// </summary>
	public static unsafe void InitDefaultFont()
	{
		g_hfFont = (HFONT__*)GetStockObject(17);
	}

	public static void ResetHeaderRow()
	{
		headRow = HEADERSIZE;
	}

	/// <summary>
	/// Returns 1 only when the first eight bytes of identifier match a fixed character sequence and
	/// the first byte of assignment matches one fixed code, else 0. head_value is not read. Both
	/// pointers must address at least eight and one readable bytes respectively, because no length
	/// or terminator check is made.
	/// </summary>
	public static unsafe int CheckIdentifier(sbyte* identifier, sbyte* assignment, sbyte* head_value)
	{
		if (*identifier == 83 && *(identifier + 1) == 73 && *(identifier + 2) == 77 && *(identifier + 3) == 80 && *(identifier + 4) == 76 && *(identifier + 5) == 69 && *(identifier + 6) == 32 && *(identifier + 7) == 32 && *assignment == 61)
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// Widens unsigned bytes into doubles in gDoubleBuffer in plane, row, column order, one byte
	/// per output slot. It resets the statistics to 255 and 0 for min and max, with sum 0,
	/// overriding the presets set by DoReadContinue. avgPV is zeroed here but not computed.
	/// </summary>
	public static unsafe void ConvertBytePixels(int count, void* buffer)
	{
		double* pixelOut;
		double value;
		uint column;
		uint row;
		uint plane;
		byte* source;
		// A negative or zero count gives no budget, so the first inner iteration returns at once.
		// Otherwise the walk stops after count samples even if the image dimensions call for more.
		// For example, count 6 with 1 plane, 2 rows and 4 columns converts six values and returns
		// partway through the second row, leaving later doubles untouched.
		uint remaining = count > 0 ? (uint)count : 0u;
		source = (byte*)buffer;
		pixelOut = gDoubleBuffer;
		minP = 255.0;
		maxP = 0.0;
		avgPV = 0.0;
		sumPV = 0.0;
		plane = 0u;
		// Each loop is a do-while behind an if, so a zero in planes, imageSzV or imageSzH skips
		// all conversion and leaves the freshly reset statistics in place.
		if (0u < planes)
		{
			do
			{
				row = 0u;
				if (0u < imageSzV)
				{
					do
					{
						column = 0u;
						if (0u < imageSzH)
						{
							do
							{
								if (remaining == 0u)
								{
									return;
								}

								remaining = remaining - 1u;
								// The raw byte goes straight into the output. A sample of 200
								// becomes 200.0, raises maxP if larger, lowers minP if smaller and
								// adds 200 to sumPV.
								value = *source;
								*pixelOut = value;
								if (value > maxP)
								{
									maxP = value;
								}

								if (*pixelOut < minP)
								{
									minP = *pixelOut;
								}

								sumPV = *pixelOut + sumPV;
								source += 1;
								pixelOut += 1;
								column = column + 1u;
							} while (column < imageSzH);
						}

						row = row + 1u;
					} while (row < imageSzV);
				}

				plane = plane + 1u;
			} while (plane < planes);
		}
	}

	/// <summary>
	/// Converts big-endian-ordered 16-bit samples into doubles in gDoubleBuffer, applying bscale
	/// and bzero. Statistics start at the sentinels plus and minus 4294967295 so the first sample
	/// sets both minP and maxP. gDoubleBuffer must hold at least count/2 doubles.
	/// </summary>
	public static unsafe void ConvertShortPixels(int count, void* buffer)
	{
		double* pixelOut = gDoubleBuffer;
		avgPV = 0.0;
		sumPV = 0.0;
		minP = 4.294967295E+09;
		maxP = -4.294967295E+09;
		uint column;
		uint row;
		uint plane;
		short* signedSource;
		// count is in bytes, so the sample budget is count/2. For example, 8000 bytes give 4000
		// shorts, and a non-positive count gives none.
		uint remaining = count > 0 ? (uint)count / 2u : 0u;
		signedSource = (short*)buffer;
		// The byte swap rewrites gPixelBuffer in place. Calling this twice on the same buffer
		// without reloading it would swap the bytes back and produce wrong values.
		swab((sbyte*)buffer, (sbyte*)buffer, count);
		// A zero scale would flatten every sample to bzero, so it is replaced by 1.0. This also
		// changes the global, so later reads see 1.0.
		if (bscale == 0.0)
		{
			bscale = 1.0;
		}

		plane = 0u;
		if (0u < planes)
		{
			do
			{
				row = 0u;
				if (0u < imageSzV)
				{
					do
					{
						column = 0u;
						if (0u < imageSzH)
						{
							do
							{
								if (remaining == 0u)
								{
									return;
								}

								remaining = remaining - 1u;
								*pixelOut = *signedSource * bscale + bzero;
								// Once a real maximum exists, that is, after the first sample has
								// moved maxP off its sentinel, a value more than 32767 above the
								// current maximum is replaced by 0. For example, with maxP 100 a
								// value of 40000 exceeds 32867 and becomes 0, which then still
								// counts towards minP and sumPV.
								if (maxP > -4.294967295E+09 && *pixelOut > maxP + 32767.0)
								{
									*pixelOut = 0.0;
								}

								if (*pixelOut > maxP)
								{
									maxP = *pixelOut;
								}

								if (*pixelOut < minP)
								{
									minP = *pixelOut;
								}

								sumPV = *pixelOut + sumPV;
								signedSource += 1;
								pixelOut += 1;
								column = column + 1u;
							} while (column < imageSzH);
						}

						row = row + 1u;
					} while (row < imageSzV);
				}

				plane = plane + 1u;
			} while (plane < planes);
		}
	}

	/// <summary>
	/// Dispatches the loaded raw data to the converter matching realbitpix, passing gDataSize as a
	/// byte count. The min and max presets here remain in force only when realbitpix is not 8 or
	/// 16, because those converters reset the statistics themselves. Any realbitpix other than 8,
	/// 16 or 32 converts nothing and leaves gDoubleBuffer as it was.
	/// </summary>
	public static unsafe void DoReadContinue()
	{
		minP = 4.294967295E+09;
		maxP = 0.0;
		switch (realbitpix)
		{
			case 8:
				ConvertBytePixels((int)gDataSize, gPixelBuffer);
				break;
			case 16:
				ConvertShortPixels((int)gDataSize, gPixelBuffer);
				break;
			case 32:
				ConvertLongPixels((int)gDataSize, gPixelBuffer);
				break;
		}
	}

	/// <summary>
	/// Releases the module's shared resources: heap buffers through free, bitmaps through
	/// DeleteObject and windows through DestroyWindow. The control windows go before MainWindow.
	/// The IsWindow checks skip handles that were never created or are already gone.
	/// </summary>
	public static unsafe void ExitInstance()
	{
		if (gPixelBuffer != null)
		{
			free(gPixelBuffer);
		}

		if (gDoubleBuffer != null)
		{
			free(gDoubleBuffer);
		}

		if (WholeHeader != null)
		{
			free(WholeHeader);
		}

		if (WholeFile != null)
		{
			free(WholeFile);
		}

		if (CopyDataBuffer != null)
		{
			free(CopyDataBuffer);
		}

		if (CopyDataBufferH != null)
		{
			free(CopyDataBufferH);
		}

		if (TheBitmap != null)
		{
			DeleteObject(TheBitmap);
		}

		if (TheScaledBitmap != null)
		{
			DeleteObject(TheScaledBitmap);
		}

		// aHeaderRec is set to null after freeing, so later null checks treat it as released.
		if (aHeaderRec != null)
		{
			free(aHeaderRec);
			aHeaderRec = null;
		}

		if (IsWindow(ToolTipWindow) != 0)
		{
			DestroyWindow(ToolTipWindow);
		}

		if (IsWindow(HeaderWindow) != 0)
		{
			DestroyWindow(HeaderWindow);
		}

		if (IsWindow(bViewHeader) != 0)
		{
			DestroyWindow(bViewHeader);
		}

		if (IsWindow(bHideHeader) != 0)
		{
			DestroyWindow(bHideHeader);
		}

		if (IsWindow(bBrighten) != 0)
		{
			DestroyWindow(bBrighten);
		}

		if (IsWindow(bDim) != 0)
		{
			DestroyWindow(bDim);
		}

		if (IsWindow(bNormal) != 0)
		{
			DestroyWindow(bNormal);
		}

		if (IsWindow(bContrastUp) != 0)
		{
			DestroyWindow(bContrastUp);
		}

		if (IsWindow(bContrastDown) != 0)
		{
			DestroyWindow(bContrastDown);
		}

		if (IsWindow(bAutoBrCr) != 0)
		{
			DestroyWindow(bAutoBrCr);
		}

		if (IsWindow(bAutoOn) != 0)
		{
			DestroyWindow(bAutoOn);
		}

		if (IsWindow(bAutoOffR) != 0)
		{
			DestroyWindow(bAutoOffR);
		}

		if (IsWindow(bAutoOffL) != 0)
		{
			DestroyWindow(bAutoOffL);
		}

		if (IsWindow(dBrightness) != 0)
		{
			DestroyWindow(dBrightness);
		}

		if (IsWindow(dContrast) != 0)
		{
			DestroyWindow(dContrast);
		}

		if (IsWindow(MainWindow) != 0)
		{
			DestroyWindow(MainWindow);
		}
	}

	/// <summary>
	/// While MainWindow holds mouse capture, each move replays the left-button-down handler at the
	/// new point, so a drag repeats the click action continuously.
	/// </summary>
	public static unsafe void OnMouseMove(tagPOINT pt)
	{
		if (GetCapture() == MainWindow)
		{
			OnLButtonDown(pt);
		}
	}

	/// <summary>
	/// Toggles the main window between topmost and normal z-order and mirrors the result in the
	/// system menu. Bit 8 of the extended style read with index -20 is the topmost flag. Flags 3
	/// keep the current size and position, so only z-order changes. PosSet is set to 1 whichever
	/// way the toggle goes.
	/// </summary>
	public static unsafe void OnOnTop()
	{
		int topmost = GetWindowLongA(MainWindow, -20) & 8;
		PosSet = 1;
		if (topmost != 0)
		{
			SetWindowPos(MainWindow, (HWND__*)(-2), 0, 0, 0, 0, 3u);
		}
		else
		{
			SetWindowPos(MainWindow, (HWND__*)(-1), 0, 0, 0, 0, 3u);
		}

		HMENU__* systemMenu = GetSystemMenu(MainWindow, 0);
		uint checkFlags;
		// topmost holds the state before the change, so a window that was not topmost is now
		// topmost and menu item 32 gets the checked flag 8. Otherwise the item is unchecked.
		// HeaderWndProc treats the same id 32 as a system command it consumes.
		if (topmost == 0)
		{
			checkFlags = 8u;
		}
		else
		{
			checkFlags = 0u;
		}

		CheckMenuItem(systemMenu, 32u, checkFlags);
	}

	/// <summary>
	/// Returns 0 without side effects when no bitmap is loaded. Otherwise it flags brightness and
	/// bitmap data as changed, derives a step size and invalidates the whole main window with erase
	/// so the next paint uses the new values.
	/// </summary>
	public static unsafe int OnBrightnessChange()
	{
		if (TheBitmap == null)
		{
			return 0;
		}

		BrightnessChanged = 1;
		NewBitmapData = 1;
		// Step is the brightness-contrast gap spread over 4/realbytepix times 6. For example,
		// realbytepix 2 gives a divisor of 12, so ScaleBrightness 300 and ScaleContrast 60 give
		// 240/12 = 20. Both increments share this magnitude after the absolute value.
		BrightnessInc = (ScaleBrightness - ScaleContrast) / ((float)(4.0 / realbytepix) * 6.0);
		ContrastInc = BrightnessInc;
		BrightnessInc = Math.Abs(BrightnessInc);
		ContrastInc = Math.Abs(ContrastInc);
		// A zero step would make later adjustments do nothing, so 10 is used instead. This happens
		// when the two scales are equal, or when realbytepix is 0 and the divisor becomes
		// infinite.
		if (ContrastInc == 0.0)
		{
			ContrastInc = 10.0;
		}

		if (BrightnessInc == 0.0)
		{
			BrightnessInc = 10.0;
		}

		InvalidateRect(MainWindow, null, 1);
		return 1;
	}

	/// <summary>
	/// Swaps the visible header toggle buttons, hiding the view button with 0 and showing the hide
	/// button with 5, then shows the header window normally and records HeaderOn = 1.
	/// </summary>
	public static unsafe void ShowHeader()
	{
		ShowWindow(bViewHeader, 0);
		ShowWindow(bHideHeader, 5);
		ShowWindow(HeaderWindow, 1);
		HeaderOn = 1;
	}

	/// <summary>
	/// Window procedure for the header window. It handles create, size, paint, close, copy-data,
	/// system command, both scroll bars and several mouse messages, and passes everything else to
	/// DefWindowProcA.
	/// </summary>
	public static unsafe int HeaderWndProc(HWND__* Wnd, uint nMsg, uint wp, nint lp)
	{
		switch (nMsg)
		{
			case 1u:
				FirstInstanceH();
				return 0;
			case 5u:
				// WM_SIZE packs width in the low word and height in the high word. For example, lp
				// 0x01E00280 gives 640 by 480, and with cyChar 16 and cxChar 8 the window holds 30
				// lines of 80 characters. cyChar and cxChar must be non-zero before the first
				// resize.
				cxClient = (short)lp;
				cyClient = (short)((uint)lp >> 16);
				linesClient = cyClient / cyChar;
				charsClient = cxClient / cxChar;
				OnSizeH();
				return 0;
			case 15u:
				OnPaintH();
				return 0;
			case 16u:
				// Close hides the header window instead of destroying it, so ShowHeader can show
				// it again later and ExitInstance still finds it to destroy.
				ShowWindow(HeaderWindow, 0);
				return 0;
			case 74u:
				return OnCopyDataH(lp);
			case 274u:
			{
				// The low four bits of a system-command code are reserved, so they are masked off
				// before comparing with the custom ids 16 and 32.
				switch (wp & 65520u)
				{
					case 16u:
						OnAbout();
						return 0;
					case 32u:
						return 0;
				}

				return DefWindowProcA(Wnd, 274u, wp, lp);
			}
			case 276u:
				// For scroll messages the low word of wp is the scroll request code and the high
				// word is the thumb position.
				OnHScrollH((ushort)wp, (ushort)(wp >> 16));
				return 0;
			case 277u:
				OnVScrollH((ushort)wp, (ushort)(wp >> 16));
				return 0;
			// Mouse moves, left button down and up, right button up and wheel are consumed without
			// action, so they never reach default processing.
			case 512u:
			case 513u:
			case 514u:
			case 517u:
			case 522u:
				return 0;
		}

		// FitsViewMessage is a runtime value, so it cannot be a switch case and is tested after
		// the switch. The reply is the message's own value, which the sender receives as the
		// result.
		if (nMsg == FitsViewMessage)
		{
			return (int)FitsViewMessage;
		}

		return DefWindowProcA(Wnd, nMsg, wp, lp);
	}

	/// <summary>
	/// Makes target share or copy the string data of strSrc. A string pointer addresses the
	/// characters just past a CStringData header, so the code steps back by the header size, clones
	/// that header and stores the clone's character address in target. target's previous contents
	/// are overwritten without being released, so it must not hold a string yet.
	/// </summary>
	public static unsafe CSimpleStringT* CopyString(CSimpleStringT* target, CSimpleStringT* strSrc)
	{
		CStringData* data = (CStringData*)(*(nint*)strSrc - sizeof(CStringData));
		*(nint*)target = (nint)CloneData(data) + sizeof(CStringData);
		return target;
	}

	/// <summary>
	/// Passes the out-of-memory HRESULT through ThrowHResult, which maps it to an MFC memory
	/// exception rather than an OLE exception.
	/// </summary>
	public static void ThrowOutOfMemory()
	{
		ThrowHResult(-2147024882);
	}
}
