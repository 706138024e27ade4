/* A stand-in for Windows, not Windows itself: the user32, gdi32, kernel32, msvcrt and mfc140 calls that
   the FITS viewer makes, mapped in by src/App.config. Its screen is standard output, a line for each thing
   that Windows would show; its mouse and keyboard are lines on standard input, one message a line:
   HWND MSG WPARAM LPARAM, in decimal. Windows are handles 1, 2, 3 ..., other objects 1001, 1002 ... */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <fcntl.h>
#include <unistd.h>

typedef intptr_t H;
typedef int (*WNDPROC)(H, unsigned, unsigned, intptr_t);
typedef struct { int left, top, right, bottom; } RECT;
typedef struct { H hwnd; unsigned message, wParam; intptr_t lParam; unsigned time; int x, y; } MSG;
typedef struct { unsigned style; WNDPROC proc; int extra[2]; H instance, icon, cursor, brush; const char *menu, *name; } WNDCLASSA;
typedef struct { H hdc; int erase; RECT paint; int restore, incUpdate; char reserved[32]; } PAINTSTRUCT;
typedef struct { unsigned size, mask; int min, max; unsigned page; int pos, track; } SCROLLINFO;
typedef struct { int height, ascent, descent, internalLeading, externalLeading, averageWidth, rest[5]; char chars[9]; } TEXTMETRICA;

static struct { char name[64]; WNDPROC proc; } classes[16];
static int classCount;
static char messageNames[16][64];
static int messageNameCount;
static struct { int alive, visible, dirty; WNDPROC proc; unsigned exStyle; int x, y, width, height; H menu; SCROLLINFO bars[2]; } windows[64];
static int windowCount;
enum { DC = 1, BITMAP, STOCK, MENU };
static struct { int kind; H window, selected; int width, height; unsigned char *bits; } objects[256];
static int quit, fromInput;

__attribute__((constructor)) static void LineBuffered(void) { setvbuf(stdout, NULL, _IOLBF, 0); }

static H NewObject(int kind, H window)
{
	int i = 0;
	while (objects[i].kind) i++;
	memset(&objects[i], 0, sizeof objects[i]);
	objects[i].kind = kind;
	objects[i].window = window;
	return 1001 + i;
}

#define OBJECT(h) objects[(h) - 1001]

int IsWindow(H w) { return w >= 1 && w <= windowCount && windows[w].alive; }

static int Send(H w, unsigned message, unsigned wParam, intptr_t lParam)
{
	return IsWindow(w) && windows[w].proc ? windows[w].proc(w, message, wParam, lParam) : 0;
}

unsigned RegisterWindowMessageA(const char *name)
{
	int i = 0;
	while (i < messageNameCount && strcmp(messageNames[i], name)) i++;
	if (i == messageNameCount) strcpy(messageNames[messageNameCount++], name);
	return 0xC000 + i;
}

unsigned short RegisterClassA(const WNDCLASSA *c)
{
	strcpy(classes[classCount].name, c->name);
	classes[classCount].proc = c->proc;
	return ++classCount;
}

H CreateWindowExA(unsigned exStyle, const char *className, const char *title, unsigned style, int x, int y, int width, int height, H parent, H menu, H instance, void *param)
{
	H w = ++windowCount;
	windows[w].alive = 1;
	windows[w].visible = windows[w].dirty = (style & 0x10000000) != 0;
	windows[w].exStyle = exStyle;
	windows[w].x = x;
	windows[w].y = y;
	windows[w].width = width;
	windows[w].height = height;
	for (int i = 0; i < classCount; i++)
		if (!strcmp(classes[i].name, className)) windows[w].proc = classes[i].proc;
	printf("window %ld created: \"%s\" (%s)\n", (long)w, title ? title : "", className);
	Send(w, 1, 0, (intptr_t)param);
	Send(w, 5, 0, height << 16 | width);
	return w;
}

int ShowWindow(H w, int command)
{
	int was = windows[w].visible;
	windows[w].visible = command != 0;
	if (was != windows[w].visible) printf("window %ld %s\n", (long)w, was ? "hidden" : "shown");
	windows[w].dirty |= windows[w].visible && !was;
	return was;
}

int DestroyWindow(H w)
{
	if (!IsWindow(w)) return 0;
	Send(w, 2, 0, 0);
	windows[w].alive = windows[w].visible = 0;
	printf("window %ld destroyed\n", (long)w);
	return 1;
}

int DefWindowProcA(H w, unsigned message, unsigned wParam, intptr_t lParam)
{
	if (message == 16) DestroyWindow(w);
	if (message == 15) windows[w].dirty = 0;
	return 0;
}

void PostQuitMessage(int code) { quit = 1; }

int GetMessageA(MSG *m, H w, unsigned first, unsigned last)
{
	char line[256];
	long v[4];
	memset(m, 0, sizeof *m);
	if (quit) return 0;
	for (H i = 1; i <= windowCount; i++)
		if (windows[i].alive && windows[i].visible && windows[i].dirty && windows[i].proc)
		{
			m->hwnd = i;
			m->message = 15;
			return 1;
		}
	while (fgets(line, sizeof line, stdin))
	{
		memset(v, 0, sizeof v);
		if (sscanf(line, "%ld %ld %ld %ld", &v[0], &v[1], &v[2], &v[3]) < 1) continue;
		m->hwnd = v[0];
		m->message = v[1];
		m->wParam = v[2];
		m->lParam = v[3];
		fromInput = 1;
		return 1;
	}
	return 0;
}

int DispatchMessageA(const MSG *m)
{
	int result = Send(m->hwnd, m->message, m->wParam, m->lParam);
	if (fromInput) printf("-> %d\n", result);
	fromInput = 0;
	return result;
}

int InvalidateRect(H w, const RECT *r, int erase)
{
	windows[w].dirty |= windows[w].visible;
	return 1;
}

H GetDC(H w) { return NewObject(DC, w); }

int ReleaseDC(H w, H dc) { return OBJECT(dc).kind = 0, 1; }

H GetStockObject(int i) { return NewObject(STOCK, 0); }

H SelectObject(H dc, H object)
{
	H old = OBJECT(dc).selected;
	OBJECT(dc).selected = object;
	return old;
}

int GetTextMetricsA(H dc, TEXTMETRICA *metrics)
{
	memset(metrics, 0, sizeof *metrics);
	metrics->height = 16;
	metrics->averageWidth = 8;
	return 1;
}

int DeleteObject(H object)
{
	free(OBJECT(object).bits);
	return OBJECT(object).kind = 0, 1;
}

int GetClientRect(H w, RECT *r)
{
	r->left = r->top = 0;
	r->right = windows[w].width;
	r->bottom = windows[w].height;
	return 1;
}

H BeginPaint(H w, PAINTSTRUCT *paint)
{
	windows[w].dirty = 0;
	memset(paint, 0, sizeof *paint);
	GetClientRect(w, &paint->paint);
	return paint->hdc = GetDC(w);
}

int EndPaint(H w, const PAINTSTRUCT *paint) { return ReleaseDC(w, paint->hdc); }

H CreateCompatibleDC(H dc) { return NewObject(DC, 0); }

int DeleteDC(H dc) { return ReleaseDC(0, dc); }

/* A DIB section of 32 bits a pixel, its rows bottom up as in Windows. */
H CreateDIBSection(H dc, const int *header, unsigned usage, void **bits, H section, unsigned offset)
{
	H bitmap = NewObject(BITMAP, 0);
	OBJECT(bitmap).width = header[1];
	OBJECT(bitmap).height = header[2];
	*bits = OBJECT(bitmap).bits = calloc((size_t)header[1] * header[2] + 1, 4);
	return bitmap;
}

/* Shows the bitmap selected into the source DC, top row first, a number a pixel: its first byte. */
int StretchBlt(H dc, int x, int y, int width, int height, H source, int sx, int sy, int sWidth, int sHeight, unsigned rop)
{
	H bitmap = OBJECT(source).selected;
	int w = OBJECT(bitmap).width, h = OBJECT(bitmap).height;
	printf("window %ld image %dx%d:\n", (long)OBJECT(dc).window, w, h);
	for (int row = h - 1; row >= 0; row--)
		for (int column = 0; column < w; column++)
			printf(column + 1 < w ? "%d " : "%d\n", OBJECT(bitmap).bits[(row * w + column) * 4]);
	return 1;
}

int MessageBoxA(H w, const char *text, const char *caption, unsigned type)
{
	printf("message box \"%s\": %s\n", caption, text);
	return 1;
}

int _open(const char *path, int flags) { return open(path, flags & 3); }

int _close(int file) { return close(file); }

int _filelength(int file)
{
	off_t here = lseek(file, 0, SEEK_CUR), end = lseek(file, 0, SEEK_END);
	lseek(file, here, SEEK_SET);
	return end;
}

int SendMessageTimeoutA(H w, unsigned message, unsigned wParam, intptr_t lParam, unsigned flags, unsigned timeout, unsigned *result)
{
	*result = Send(w, message, wParam, lParam);
	return 1;
}

int SetScrollInfo(H w, int bar, const SCROLLINFO *scroll, int redraw)
{
	SCROLLINFO *kept = &windows[w].bars[bar];
	if (scroll->mask & 1) kept->min = scroll->min, kept->max = scroll->max;
	if (scroll->mask & 2) kept->page = scroll->page;
	if (scroll->mask & 4) kept->pos = scroll->pos;
	return kept->pos;
}

int GetScrollInfo(H w, int bar, SCROLLINFO *scroll)
{
	unsigned size = scroll->size, mask = scroll->mask;
	*scroll = windows[w].bars[bar];
	scroll->size = size;
	scroll->mask = mask;
	return 1;
}

H GetSystemMenu(H w, int revert)
{
	if (!windows[w].menu) windows[w].menu = NewObject(MENU, w);
	return windows[w].menu;
}

int AppendMenuA(H menu, unsigned flags, unsigned id, const char *text)
{
	printf("window %ld menu item %u added: \"%s\"\n", (long)OBJECT(menu).window, id, text);
	return 1;
}

int TextOutA(H dc, int x, int y, const char *text, int length)
{
	printf("window %ld text %d,%d: %.*s\n", (long)OBJECT(dc).window, x, y, length, text);
	return 1;
}

static H capture;

H SetCapture(H w)
{
	H was = capture;
	capture = w;
	return was;
}

H GetCapture(void) { return capture; }

int ReleaseCapture(void) { return capture = 0, 1; }

int ClientToScreen(H w, int *point)
{
	point[0] += windows[w].x;
	point[1] += windows[w].y;
	return 1;
}

int SetWindowTextA(H w, const char *text)
{
	printf("window %ld title: %s\n", (long)w, text);
	return 1;
}

int GetWindowLongA(H w, int index) { return index == -20 ? (int)windows[w].exStyle : 0; }

/* The z-order for HWND_TOPMOST (-1) and HWND_NOTOPMOST (-2), and SWP_SHOWWINDOW; where a window
   stands is not shown. */
int SetWindowPos(H w, H after, int x, int y, int width, int height, unsigned flags)
{
	if (!(flags & 4) && (after == -1 || after == -2))
	{
		windows[w].exStyle = after == -1 ? windows[w].exStyle | 8 : windows[w].exStyle & ~8u;
		printf("window %ld %s\n", (long)w, after == -1 ? "topmost" : "not topmost");
	}
	if (flags & 64) ShowWindow(w, 5);
	return 1;
}

unsigned CheckMenuItem(H menu, unsigned id, unsigned flags)
{
	printf("window %ld menu item %u %s\n", (long)OBJECT(menu).window, id, flags & 8 ? "checked" : "unchecked");
	return 0;
}

char *_gcvt(double value, int digits, char *text) { return gcvt(value, digits, text); }

int InterlockedIncrement(int *value) { return __atomic_add_fetch(value, 1, __ATOMIC_SEQ_CST); }

/* An MFC exception that nothing catches ends the program. */
void AfxThrowMemoryException(void)
{
	fprintf(stderr, "CMemoryException thrown\n");
	exit(3);
}

void AfxThrowOleException(int code)
{
	fprintf(stderr, "COleException thrown: 0x%08X\n", (unsigned)code);
	exit(3);
}
