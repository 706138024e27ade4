/*
 * Starts the viewer and routes the main window's messages. Main creates the font, both window
 * classes, the main and header windows, a row of 100-pixel buttons, the system-menu items and the
 * pixel tip. It opens a file named on the command line, then pumps messages until GetMessageA
 * returns 0 and calls ExitInstance. MainWndProc passes paint, button, system-menu and mouse
 * messages to the handlers in the other parts of Module, and the static fields carry the state
 * they share.
 */
using System;
using System.Runtime.InteropServices;

// The rest of Module: its fields, the start and the main window's procedure.
internal partial class Module
{
	public unsafe delegate int WindowProcedure(HWND__* Wnd, uint nMsg, uint wp, nint lp);

	public const int HEADERSIZE = 36;

	public static unsafe HWND__* MainWindow;
	public static unsafe HWND__* HeaderWindow;
	public static unsafe HWND__* ToolTipWindow;
	public static unsafe HWND__* bViewHeader;
	public static unsafe HWND__* bHideHeader;
	public static unsafe HWND__* bBrighten;
	public static unsafe HWND__* bDim;
	public static unsafe HWND__* bNormal;
	public static unsafe HWND__* bContrastUp;
	public static unsafe HWND__* bContrastDown;
	public static unsafe HWND__* bAutoBrCr;
	public static unsafe HWND__* bAutoOn;
	public static unsafe HWND__* bAutoOffR;
	public static unsafe HWND__* bAutoOffL;
	public static unsafe HWND__* dBrightness;
	public static unsafe HWND__* dContrast;
	public static unsafe HFONT__* g_hfFont;
	public static unsafe HBITMAP__* TheBitmap;
	public static unsafe HBITMAP__* TheScaledBitmap;

	public static unsafe sbyte* WholeFile;
	/// <summary>
	/// The header cards as one zero-terminated string, END card included.
	/// </summary>
	public static unsafe sbyte* WholeHeader;
	public static unsafe sbyte* CopyDataBuffer;
	public static unsafe sbyte* CopyDataBufferH;
	public static unsafe void* aHeaderRec;
	public static unsafe void* gPixelBuffer;
	/// <summary>
	/// One double per pixel, read by OnPaint and OnLButtonDown.
	/// </summary>
	public static unsafe double* gDoubleBuffer;
	public static uint gDataSize;

	public static int realbitpix;
	public static int realbytepix;
	public static uint imageSzH;
	public static uint imageSzV;
	public static uint planes;
	public static double bscale;
	public static double bzero;
	public static double minP;
	public static double maxP;
	public static double avgPV;
	public static double sumPV;

	/// <summary>
	/// The value OnPaint draws as white; ScaleContrast is the value drawn black.
	/// </summary>
	public static double ScaleBrightness;
	public static double ScaleContrast;
	public static double BrightnessInc;
	public static double ContrastInc;
	public static int BrightnessChanged;
	/// <summary>
	/// When nonzero, the next OnPaint refills the bitmap from gDoubleBuffer; OnPaint then clears
	/// it.
	/// </summary>
	public static int NewBitmapData;
	public static int PosSet;
	public static int HeaderOn;

	/// <summary>
	/// Number of 80-character rows in CopyDataBufferH.
	/// </summary>
	public static ushort headRow;
	public static uint FitsViewMessage;
	public static int cxChar;
	public static int cyChar;
	public static int cxClient;
	public static int cyClient;
	public static int linesClient;
	public static int charsClient;

	/// <summary>
	/// Kept here so the delegates stay alive while the window classes hold function pointers to
	/// them.
	/// </summary>
	static WindowProcedure MainProcedure;
	static WindowProcedure HeaderProcedure;

	public static unsafe int Main(string[] args)
	{
		InitDefaultFont();
		ResetHeaderRow();
		FitsViewMessage = RegisterWindowMessageA(AnsiText("FitsViewMessage"));
		MainProcedure = MainWndProc;
		HeaderProcedure = HeaderWndProc;
		RegisterWindowClass("FitsView", MainProcedure);
		RegisterWindowClass("FitsHeader", HeaderProcedure);
		MainWindow = CreateWindowExA(0u, AnsiText("FitsView"), AnsiText("FITS View"), 282001408u, 0, 0, 640, 480, null, null, null, null);
		HeaderWindow = CreateWindowExA(0u, AnsiText("FitsHeader"), AnsiText("FITS Header"), 16711680u, 0, 0, 480, 240, null, null, null, null);
		bBrighten = CreateButton("Brighten", 0, 1342177280u);
		bDim = CreateButton("Dim", 100, 1342177280u);
		bNormal = CreateButton("Normal", 200, 1342177280u);
		bContrastUp = CreateButton("Contrast up", 300, 1342177280u);
		bContrastDown = CreateButton("Contrast down", 400, 1342177280u);
		bViewHeader = CreateButton("View header", 500, 1342177280u);
		// Takes the same place as View header but is made with another style, and HideHeader shows
		// one button and hides the other.
		bHideHeader = CreateButton("Hide header", 500, 1073741824u);
		AppendMenuA(GetSystemMenu(HeaderWindow, 0), 0u, 16u, AnsiText("About"));
		ToolTipWindow = CreateWindowExA(0u, AnsiText("STATIC"), AnsiText(""), 2155872256u, 0, 0, 80, 20, MainWindow, null, null, null);
		AppendMenuA(GetSystemMenu(MainWindow, 0), 0u, 32u, AnsiText("On top"));
		if (args.Length > 0)
		{
			DoRead(args[0]);
		}

		tagMSG message;
		// GetMessageA returns 0 once PostQuitMessage has run, which ends the loop.
		while (GetMessageA(&message, null, 0u, 0u) != 0)
		{
			DispatchMessageA(&message);
		}

		ExitInstance();
		return 0;
	}

	public static unsafe sbyte* AnsiText(string text)
	{
		// Each call allocates a new unmanaged copy of the text.
		return (sbyte*)Marshal.StringToHGlobalAnsi(text);
	}

	public static unsafe void RegisterWindowClass(string name, WindowProcedure procedure)
	{
		tagWNDCLASSA windowClass = default;
		windowClass.lpfnWndProc = Marshal.GetFunctionPointerForDelegate(procedure);
		windowClass.lpszClassName = AnsiText(name);
		RegisterClassA(&windowClass);
	}

	public static unsafe int MainWndProc(HWND__* Wnd, uint nMsg, uint wp, nint lp)
	{
		switch (nMsg)
		{
			case 2u:
				PostQuitMessage(0);
				return 0;
			case 15u:
				OnPaint();
				return 0;
			case 273u:
				OnCommand((HWND__*)lp);
				return 0;
			case 274u:
				// Masks wp before comparing it with 32, the item id Main gave to On top; other
				// system commands fall through to DefWindowProcA.
				if ((wp & 65520u) == 32u)
				{
					OnOnTop();
					return 0;
				}

				break;
			case 512u:
				OnMouseMove(PointOf(lp));
				return 0;
			case 513u:
				// Capturing first keeps mouse messages coming to the main window while the button
				// is held, even outside it.
				SetCapture(MainWindow);
				OnLButtonDown(PointOf(lp));
				return 0;
			case 514u:
				ReleaseCapture();
				ShowWindow(ToolTipWindow, 0);
				return 0;
		}

		return DefWindowProcA(Wnd, nMsg, wp, lp);
	}

	public static unsafe void FirstInstanceH()
	{
		tagTEXTMETRICA metrics;
		HDC__* dc = GetDC(HeaderWindow);
		void* oldFont = SelectObject(dc, g_hfFont);
		GetTextMetricsA(dc, &metrics);
		cxChar = metrics.tmAveCharWidth;
		// The line pitch OnPaintH uses between rows.
		cyChar = metrics.tmHeight + metrics.tmExternalLeading;
		SelectObject(dc, oldFont);
		ReleaseDC(HeaderWindow, dc);
	}
}
