/* Stand-in for the Windows API scroll calls of user32.dll (not under Mono), mapped in
   VellaTro.exe.config: a scroll position kept per window and bar, over a fixed range. Mono's
   windows take no posted Win32 messages, so PostMessage only reports success. */
#include <stdint.h>

#define SLOTS 64
#define RANGE_MAX 65535
static intptr_t windows[SLOTS];
static int bars[SLOTS], positions[SLOTS];

static int slot(intptr_t hwnd, int bar)
{
    for (int i = 0; i < SLOTS; i++)
        if (windows[i] == hwnd && bars[i] == bar)
            return i;
    for (int i = 0; i < SLOTS; i++)
        if (windows[i] == 0)
        {
            windows[i] = hwnd;
            bars[i] = bar;
            positions[i] = 0;
            return i;
        }
    return 0;
}

int SetScrollPos(intptr_t hwnd, int nBar, int nPos, int bRedraw)
{
    (void)bRedraw;
    int i = slot(hwnd, nBar), old = positions[i];
    positions[i] = nPos < 0 ? 0 : nPos > RANGE_MAX ? RANGE_MAX : nPos;
    return old;
}

int GetScrollPos(intptr_t hwnd, int nBar)
{
    return positions[slot(hwnd, nBar)];
}

int GetScrollRange(intptr_t hwnd, int nBar, int *lpMinPos, int *lpMaxPos)
{
    (void)hwnd;
    (void)nBar;
    *lpMinPos = 0;
    *lpMaxPos = RANGE_MAX;
    return 1;
}

int PostMessage(intptr_t hWnd, int msg, int wParam, int lParam)
{
    (void)hWnd;
    (void)msg;
    (void)wParam;
    (void)lParam;
    return 1;
}
