/*
 * Loads a FITS file and shows its image in the main window as a grey bitmap. DoRead reads the
 * whole file and walks its 80-byte cards up to END to collect the size, sample width and scaling.
 * It copies the header to WholeHeader and the pixel bytes to gPixelBuffer. After DoReadContinue,
 * minP and maxP set the first display bounds, a 32-bit bitmap is created, and the header goes to
 * the header window. OnPaint maps each value between ScaleContrast (black) and ScaleBrightness
 * (white) onto a grey level, and OnCommand moves those two bounds.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

// Module: opening a FITS file, showing its image, and its brightness and contrast.
internal partial class Module
{
	public static unsafe uint* TheBitmapBits;

	[DllImport("msvcrt.dll")]
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int _open(sbyte* p0, int p1);

	public static unsafe void DoRead(string fileName)
	{
		int file = _open(AnsiText(fileName), 32768);
		int length = file < 0 ? 0 : _filelength(file);
		sbyte* contents = (sbyte*)malloc((uint)length + 1u);
		read(file, contents, (uint)length);
		_close(file);
		if (length < 80 || CheckIdentifier(contents, contents + 8, contents + 10) == 0)
		{
			free(contents);
			MessageBoxA(MainWindow, AnsiText(fileName + " is not a FITS image"), AnsiText("FITS View"), 0u);
			return;
		}

		WholeFile = contents;
		planes = 1u;
		sbyte* card = contents;
		// Stops at the END card or where no whole card is left, so a header without END ends at
		// its last whole card.
		while (card + 80 <= contents + length && !IsKeyword(card, "END"))
		{
			if (IsKeyword(card, "BITPIX"))
			{
				realbitpix = atoi(card + 10);
				realbytepix = Math.Abs(realbitpix) / 8;
			}
			else if (IsKeyword(card, "NAXIS1"))
			{
				imageSzH = (uint)atoi(card + 10);
			}
			else if (IsKeyword(card, "NAXIS2"))
			{
				imageSzV = (uint)atoi(card + 10);
			}
			else if (IsKeyword(card, "NAXIS3"))
			{
				planes = (uint)atoi(card + 10);
			}
			else if (IsKeyword(card, "BSCALE"))
			{
				bscale = atof(card + 10);
			}
			else if (IsKeyword(card, "BZERO"))
			{
				bzero = atof(card + 10);
			}

			card += 80;
		}

		// Counts the END card too when one was found: END as the 46th card gives 45 * 80 + 80 =
		// 3680.
		int headerLength = (int)(card - contents) + (card + 80 <= contents + length ? 80 : 0);
		WholeHeader = (sbyte*)malloc((uint)headerLength + 1u);
		Buffer.MemoryCopy(contents, WholeHeader, headerLength, headerLength);
		WholeHeader[headerLength] = 0;
		// Data begins at the next multiple of 2880, so 3680 becomes 5760.
		int dataStart = (headerLength + 2879) / 2880 * 2880;
		uint pixels = imageSzH * imageSzV * planes;
		// The check is done in double so the product cannot wrap: 32768 * 32768 * 8 + 8 exceeds
		// uint.MaxValue.
		if ((double)imageSzH * imageSzV * planes * 8.0 + 8.0 > uint.MaxValue)
		{
			MessageBoxA(MainWindow, AnsiText(fileName + " is too large to show"), AnsiText("FITS View"), 0u);
			return;
		}

		// Copies no more bytes than the file holds after dataStart, and none when the file ends
		// before it.
		gDataSize = (uint)Math.Max(0L, Math.Min((long)pixels * realbytepix, length - dataStart));
		gPixelBuffer = malloc(gDataSize + 1u);
		Buffer.MemoryCopy(contents + dataStart, gPixelBuffer, gDataSize, gDataSize);
		// One double per pixel, zeroed so that pixels the file lacks read as 0.
		gDoubleBuffer = (double*)malloc(pixels * 8u + 8u);
		for (uint pixel = 0u; pixel < pixels; pixel++)
		{
			gDoubleBuffer[pixel] = 0.0;
		}

		DoReadContinue();
		avgPV = sumPV / pixels;
		ScaleContrast = minP;
		ScaleBrightness = maxP;
		tagBITMAPINFO info = default;
		info.bmiHeader.biSize = (uint)sizeof(tagBITMAPINFOHEADER);
		info.bmiHeader.biWidth = (int)imageSzH;
		// A positive height makes the bitmap bottom-up, so the first row of data is drawn at the
		// bottom.
		info.bmiHeader.biHeight = (int)imageSzV;
		info.bmiHeader.biPlanes = 1;
		info.bmiHeader.biBitCount = 32;
		void* bits;
		TheBitmap = CreateDIBSection(null, &info, 0u, &bits, null, 0u);
		TheBitmapBits = (uint*)bits;
		OnBrightnessChange();
		SendHeader();
	}

	// Whether the card's keyword, its first 8 columns, is this one.
	public static unsafe bool IsKeyword(sbyte* card, string keyword)
	{
		for (int column = 0; column < 8; column++)
		{
			// Columns past the keyword must be blanks, so NAXIS does not match a NAXIS1 card.
			if (card[column] != (column < keyword.Length ? keyword[column] : ' '))
			{
				return false;
			}
		}

		return true;
	}

	// BITPIX 32: big-endian signed 32-bit integers.
	public static unsafe void ConvertLongPixels(int count, void* buffer)
	{
		double* pixelOut = gDoubleBuffer;
		byte* source = (byte*)buffer;
		avgPV = 0.0;
		sumPV = 0.0;
		minP = double.MaxValue;
		maxP = double.MinValue;
		uint remaining = count > 0 ? (uint)count / 4u : 0u;
		if (bscale == 0.0)
		{
			bscale = 1.0;
		}

		for (uint pixel = 0u; pixel < planes * imageSzV * imageSzH && remaining > 0u; pixel++)
		{
			remaining = remaining - 1u;
			*pixelOut = (source[0] << 24 | source[1] << 16 | source[2] << 8 | source[3]) * bscale + bzero;
			if (*pixelOut > maxP)
			{
				maxP = *pixelOut;
			}

			if (*pixelOut < minP)
			{
				minP = *pixelOut;
			}

			sumPV = *pixelOut + sumPV;
			source += 4;
			pixelOut += 1;
		}
	}

	public static unsafe void OnPaint()
	{
		tagPAINTSTRUCT paint;
		tagRECT client;
		HDC__* dc = BeginPaint(MainWindow, &paint);
		if (TheBitmap != null)
		{
			if (NewBitmapData != 0)
			{
				// Only imageSzH * imageSzV values, which is the first plane, are drawn.
				for (uint pixel = 0u; pixel < imageSzH * imageSzV; pixel++)
				{
					double value = gDoubleBuffer[pixel];
					// With minimum 10 and maximum 60, a value of 40 gives (40 - 10) * 255 / 50 =
					// 153.
					double level = value <= ScaleContrast ? 0.0 : value >= ScaleBrightness ? 255.0 : (value - ScaleContrast) * 255.0 / (ScaleBrightness - ScaleContrast);
					TheBitmapBits[pixel] = (uint)level * 65793u;
				}

				NewBitmapData = 0;
			}

			HDC__* memory = CreateCompatibleDC(dc);
			void* oldBitmap = SelectObject(memory, TheBitmap);
			GetClientRect(MainWindow, &client);
			StretchBlt(dc, 0, 0, client.right, client.bottom, memory, 0, 0, (int)imageSzH, (int)imageSzV, 13369376u);
			SelectObject(memory, oldBitmap);
			DeleteDC(memory);
		}

		EndPaint(MainWindow, &paint);
	}

	public static unsafe void OnCommand(HWND__* button)
	{
		if (button == bViewHeader)
		{
			ShowHeader();
			return;
		}

		if (button == bHideHeader)
		{
			HideHeader();
			return;
		}

		if (button == bBrighten || button == bDim)
		{
			// Brighten lowers both bounds, so each value sits higher between them.
			double change = button == bBrighten ? -BrightnessInc : BrightnessInc;
			ScaleContrast += change;
			ScaleBrightness += change;
		}
		else if (button == bContrastUp || button == bContrastDown)
		{
			// Contrast up narrows the bounds from both ends, spreading the full range of grey
			// levels over fewer values.
			double change = button == bContrastUp ? ContrastInc : -ContrastInc;
			ScaleContrast += change;
			ScaleBrightness -= change;
		}
		else if (button == bNormal)
		{
			ScaleContrast = minP;
			ScaleBrightness = maxP;
		}
		else
		{
			return;
		}

		OnBrightnessChange();
	}

	public static unsafe HWND__* CreateButton(string title, int x, uint style)
	{
		return CreateWindowExA(0u, AnsiText("BUTTON"), AnsiText(title), style, x, 0, 100, 24, MainWindow, null, null, null);
	}
}
