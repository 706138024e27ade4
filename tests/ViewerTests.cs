/*
 * Runs the viewer as a separate process under mono and checks the trace it prints. Each input line
 * names a window, a message and its two parameters, and the trace shows each reply as -> value.
 * The expectations number the main window 1, the header window 2 and the pixel tip 10. Fits builds
 * small FITS files whose pixel values make the expected grey levels easy to work out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class ViewerTests
{
	// Starts the viewer as a user does, with input lines as its mouse and keyboard, and gives what it printed.
	static string Run(string input, string file = null)
	{
		var start = new ProcessStartInfo("mono", "\"" + typeof(Module).Assembly.Location + "\"" + (file == null ? "" : " \"" + file + "\""))
		{
			UseShellExecute = false,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		using (var viewer = Process.Start(start))
		{
			viewer.StandardInput.Write(input);
			viewer.StandardInput.Close();
			string output = viewer.StandardOutput.ReadToEnd();
			viewer.WaitForExit();
			Assert.Equal(0, viewer.ExitCode);
			return output;
		}
	}

	// Writes a FITS file: its header's cards, then the pixels, big-endian.
	static string Fits(int bitpix, int width, int height, long[] pixels, params string[] cards)
	{
		string header = string.Concat(new[] { "SIMPLE  = T", "BITPIX  = " + bitpix, "NAXIS   = 2", "NAXIS1  = " + width, "NAXIS2  = " + height }.Concat(cards).Concat(new[] { "END" }).Select(card => card.PadRight(80)));
		// Pads the cards to the next multiple of 2880 bytes, where DoRead looks for the data.
		var bytes = new List<byte>(Encoding.ASCII.GetBytes(header.PadRight((header.Length + 2879) / 2880 * 2880)));
		foreach (long pixel in pixels)
		{
			// Writes each value high byte first, bitpix / 8 bytes of it.
			for (int shift = bitpix - 8; shift >= 0; shift -= 8)
			{
				bytes.Add((byte)(pixel >> shift));
			}
		}

		string path = Path.GetTempFileName();
		File.WriteAllBytes(path, bytes.ToArray());
		return path;
	}

	static readonly string EightBit = Fits(8, 3, 2, new long[] { 10, 20, 30, 40, 50, 60 });

	// 46 cards: the header window (15 rows of 60 columns) scrolls to row 31 and column 20 at most.
	static readonly string LongHeader = Fits(8, 1, 1, new long[] { 0 }, Enumerable.Range(0, 40).Select(card => "COMMENT card " + card + " of forty, long enough to scroll").ToArray());

	[Fact]
	public void ClosingTheMainWindowEndsTheProgramAndDestroysTheOthers()
	{
		// MainWndProc does not handle message 16; the trace expects the main window to be
		// destroyed before its reply, then windows 10 and 2.
		string output = Run("1 16 0 0\n");
		Assert.Contains("window 1 created: ", output);
		Assert.Contains("window 1 destroyed\n-> 0\nwindow 10 destroyed\nwindow 2 destroyed\n", output);
	}

	[Fact]
	public void AnImageIsShownFromBlackAtItsMinimumToWhiteAtItsMaximum()
	{
		// Rows print top first: the bottom-up bitmap puts 40 50 60 on top, and the values 10 to 60
		// map to 0, 51, 102, 153, 204 and 255.
		Assert.Contains("window 1 image 3x2:\n153 204 255\n0 51 102\n", Run("", EightBit));
	}

	[Fact]
	public void BrightenShowsTheImageBrighter()
	{
		// Each level rises by 10: 163 is (40 - 8) * 255 / 50, as if both bounds fell by 2.
		Assert.Contains("-> 0\nwindow 1 image 3x2:\n163 214 255\n10 61 112\n", Run("1 273 0 3\n", EightBit));
	}

	[Theory]
	[InlineData(16, new long[] { -100, 0, 100 }, "BZERO   = 32768", "0 127 255")]
	[InlineData(16, new long[] { -1000, 250, 1500 }, "BSCALE  = 2.0", "0 127 255")]
	[InlineData(32, new long[] { 16909060, -70000, 70000 }, "COMMENT", "255 0 2")]
	public void PixelsAreReadByTheirBitpixScaleAndZero(int bitpix, long[] pixels, string card, string shown)
	{
		Assert.Contains("image 3x1:\n" + shown + "\n", Run("", Fits(bitpix, 3, 1, pixels, card)));
	}

	[Fact]
	public void AFileThatIsNotFitsOrTooLargeGivesAMessageAndNoImage()
	{
		string text = Path.GetTempFileName();
		File.WriteAllText(text, "SIMPLE is not a FITS image, but this text is longer than one card of eighty characters.");
		string output = Run("", text);
		Assert.Contains("message box \"FITS View\": " + text + " is not a FITS image", output);
		Assert.DoesNotContain("image 3", output);
		// 32768 * 32768 pixels of 8 bytes each fail the size check in DoRead.
		string large = Fits(8, 32768, 32768, new long[] { 0 });
		Assert.Contains("message box \"FITS View\": " + large + " is too large to show", Run("", large));
	}

	[Fact]
	public void ViewHeaderShowsItsCardsAndALineDownTheNextRows()
	{
		string output = Run("1 273 0 8\n2 277 1 0\n1 273 0 9\n", LongHeader);
		Assert.Contains("window 2 shown\n-> 0\nwindow 2 text 0,0: SIMPLE  = T", output);
		// Row 14 is drawn at 16 pixels a row; cards 0 to 4 are the fixed ones, so that row is
		// COMMENT card 9.
		Assert.Contains("window 2 text 0,224: COMMENT card 9 of", output);
		Assert.Contains("-> 0\nwindow 2 text 0,0: BITPIX  = 8", output);
		Assert.Contains("window 2 hidden\nwindow 8 shown\nwindow 9 hidden\n", output);
	}

	[Fact]
	public void TheHeaderScrollsNoFurtherThanItsEnds()
	{
		string[] shown = Run("1 273 0 8\n2 277 6 0\n2 277 0 0\n2 277 7 0\n2 277 1 0\n2 276 7 0\n2 276 1 0\n", LongHeader).Split(new[] { "-> 0\n" }, StringSplitOptions.None);
		// Piece k follows the reply to input line k, so after top and then line up the view stays
		// on SIMPLE.
		Assert.StartsWith("window 2 text 0,0: SIMPLE", shown[3]);
		Assert.StartsWith("window 2 text 0,0: COMMENT card 26 of", shown[4]);
		Assert.StartsWith("window 2 text 0,0: COMMENT card 26 of", shown[5]);
		Assert.Contains("window 2 text 0,224: END", shown[5]);
		// At column 20, the row for card 26 starts after its first 20 characters, "COMMENT card 26
		// of f".
		Assert.StartsWith("window 2 text 0,0: orty, long enough to scroll", shown[7]);
	}

	[Fact]
	public void TheHeaderWindowAnswersAboutAndItsRegisteredMessage()
	{
		string output = Run("2 274 16 0\n2 49152 0 0\n");
		Assert.Contains("window 2 menu item 16 added: \"About\"", output);
		Assert.Contains("message box \"About FITS View\": ", output);
		Assert.Contains("-> 49152\n", output);
	}

	[Fact]
	public void TheHeldButtonShowsThePixelUnderItAndNothingOnceReleased()
	{
		// lp 0 is point 0,0, which OnLButtonDown maps to row 2 - 1 - 0 = 1 and column 0, value 40.
		// The move to x 630, y 300 is expected to show 30, and a move after the release shows
		// nothing.
		string output = Run("1 513 1 0\n1 512 1 " + (300 << 16 | 630) + "\n1 514 0 0\n1 512 1 0\n", EightBit);
		Assert.Contains("window 10 title: 40\nwindow 10 shown\n-> 0\nwindow 10 title: 30\n-> 0\nwindow 10 hidden\n-> 0\n-> 0\n", output);
	}

	[Fact]
	public void OnTopTwiceMakesTheMainWindowTopmostThenNot()
	{
		string output = Run("1 274 32 0\n1 274 32 0\n");
		Assert.Contains("window 1 menu item 32 added: \"On top\"", output);
		Assert.Contains("window 1 topmost\nwindow 1 menu item 32 checked\n-> 0\nwindow 1 not topmost\nwindow 1 menu item 32 unchecked\n-> 0\n", output);
	}
}
