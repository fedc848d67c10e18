/*
 * Stand-in for the Windows API (user32) calls that the WinForms parts make and that Mono lacks:
 * Windows is their host. Each function does the plainest thing that lets the code run: scroll
 * information and window styles are kept per window and handed back; painting calls (device
 * contexts, window scrolling, layered windows) have no effect here, Mono paints the windows itself.
 * Built by build.sh (make -C stubs/win32) and mapped by <dllmap dll="user32.dll" target="libwin32.so"/>.
 */
#include <stdint.h>
#include <stddef.h>

typedef struct {
	uint32_t cbSize, fMask;
	int32_t nMin, nMax;
	uint32_t nPage;
	int32_t nPos, nTrackPos;
} SCROLLINFO;

#define SIF_RANGE 0x1
#define SIF_PAGE 0x2
#define SIF_POS 0x4
#define SIF_TRACKPOS 0x10
#define GWL_STYLE (-16)
#define WS_HSCROLL 0x00100000
#define WS_VSCROLL 0x00200000
#define EM_GETLINECOUNT 0xBA
#define MAX_WINDOWS 1024

typedef struct {
	void *hwnd;
	SCROLLINFO bars[3]; /* SB_HORZ, SB_VERT, SB_CTL */
	int32_t longs[2];   /* GWL_STYLE and GWL_EXSTYLE */
} WindowState;

static WindowState windows[MAX_WINDOWS];
static int count;

static WindowState *find(void *hwnd, int create)
{
	for (int i = 0; i < count; i++)
		if (windows[i].hwnd == hwnd)
			return &windows[i];
	if (!create)
		return NULL;
	WindowState *w = &windows[count < MAX_WINDOWS ? count++ : MAX_WINDOWS - 1];
	*w = (WindowState){ .hwnd = hwnd };
	return w;
}

/* The index of a window long kept: GWL_STYLE (-16) and GWL_EXSTYLE (-20). */
static int long_index(int index)
{
	return index == -20 ? 1 : index == GWL_STYLE ? 0 : -1;
}

/* Windows shows a scroll bar while its range is larger than its page. */
static int bar_shown(const SCROLLINFO *si)
{
	int range = si->nMax - si->nMin + 1;
	return si->nMax > si->nMin && (si->nPage == 0 || (int)si->nPage < range);
}

int SetScrollInfo(void *hwnd, int bar, SCROLLINFO *si, int redraw)
{
	if (bar < 0 || bar > 2)
		return 0;
	SCROLLINFO *s = &find(hwnd, 1)->bars[bar];
	if (si->fMask & SIF_RANGE) { s->nMin = si->nMin; s->nMax = si->nMax; }
	if (si->fMask & SIF_PAGE) s->nPage = si->nPage;
	if (si->fMask & SIF_POS) s->nPos = si->nPos;
	int range = s->nMax - s->nMin + 1;
	if ((int)s->nPage > range) s->nPage = range > 0 ? range : 0;
	int maxPos = s->nMax - (s->nPage > 1 ? (int)s->nPage - 1 : 0);
	if (s->nPos > maxPos) s->nPos = maxPos;
	if (s->nPos < s->nMin) s->nPos = s->nMin;
	s->nTrackPos = s->nPos;
	return s->nPos;
}

int GetScrollInfo(void *hwnd, int bar, SCROLLINFO *si)
{
	WindowState *w = find(hwnd, 0);
	if (bar < 0 || bar > 2)
		return 0;
	SCROLLINFO empty = { 0 }, *s = w ? &w->bars[bar] : &empty;
	if (si->fMask & SIF_RANGE) { si->nMin = s->nMin; si->nMax = s->nMax; }
	if (si->fMask & SIF_PAGE) si->nPage = s->nPage;
	if (si->fMask & SIF_POS) si->nPos = s->nPos;
	if (si->fMask & SIF_TRACKPOS) si->nTrackPos = s->nTrackPos;
	return w != NULL;
}

int GetWindowLong(void *hwnd, int index)
{
	WindowState *w = find(hwnd, 0);
	int i = long_index(index);
	if (!w || i < 0)
		return 0;
	int value = w->longs[i];
	if (index == GWL_STYLE)
	{
		value &= ~(WS_HSCROLL | WS_VSCROLL);
		if (bar_shown(&w->bars[0])) value |= WS_HSCROLL;
		if (bar_shown(&w->bars[1])) value |= WS_VSCROLL;
	}
	return value;
}

int SetWindowLong(void *hwnd, int index, int value)
{
	int i = long_index(index);
	if (i < 0)
		return 0;
	WindowState *w = find(hwnd, 1);
	int old = w->longs[i];
	w->longs[i] = value;
	return old;
}

intptr_t SendMessage(void *hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
	/* An edit control always holds at least one line; other messages are not handled. */
	return msg == EM_GETLINECOUNT ? 1 : 0;
}

int SetWindowPos(void *hwnd, void *after, int x, int y, int cx, int cy, unsigned flags) { return 1; }
int ScrollWindowEx(void *hwnd, int dx, int dy, void *scroll, void *clip, void *rgn, void *update, unsigned flags) { return 1; }
void *GetWindowDC(void *hwnd) { return NULL; }
void *GetDCEx(void *hwnd, void *rgn, unsigned flags) { return NULL; }
int ReleaseDC(void *hwnd, void *hdc) { return hdc != NULL; }
void *GetForegroundWindow(void) { return NULL; }
int GetWindowThreadProcessId(void *hwnd, int *pid) { if (pid) *pid = 0; return 0; }
void *SetParent(void *child, void *parent) { return NULL; }
int SetLayeredWindowAttributes(void *hwnd, int key, unsigned char alpha, int flags) { return 1; }

/* The wide and ANSI spellings the declarations ask for. */
intptr_t SendMessageW(void *hwnd, int msg, intptr_t wparam, intptr_t lparam) { return SendMessage(hwnd, msg, wparam, lparam); }
intptr_t SendMessageA(void *hwnd, int msg, intptr_t wparam, intptr_t lparam) { return SendMessage(hwnd, msg, wparam, lparam); }
