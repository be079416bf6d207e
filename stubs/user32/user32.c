/* Stand-in for the Windows user32 calls that 004_CalveTor's own code declares against
 * "user32.dll" (Mono finds libuser32.so beside the program): keyboard translation for date
 * input, the focus query, deferred window placement and SendMessage. There is no Win32 window
 * manager under Mono's WinForms, so the window calls change nothing and the focus query knows
 * no native focus. */
#include <stdint.h>
#include <string.h>

/* No native window has the focus: callers then see no focused control. */
intptr_t GetFocus(void) { return 0; }

intptr_t BeginDeferWindowPos(int count) { return 1; }

intptr_t DeferWindowPos(intptr_t info, intptr_t hwnd, intptr_t after, int x, int y, int cx, int cy, unsigned flags)
{
    return info;
}

int EndDeferWindowPos(intptr_t info) { return 1; }

/* Window messages go to no native window. */
int SendMessage(intptr_t hwnd, int msg, int wparam, int lparam) { return 0; }

/* No key is held down as far as native state goes. */
int GetKeyboardState(unsigned char *state)
{
    memset(state, 0, 256);
    return 1;
}

/* The character of a virtual key: digits (main row and keypad), letters, space and the keypad
 * and main-row separators the date box reads; 0 for any other key. */
int ToAscii(unsigned vk, unsigned scan, const unsigned char *state, char *out, unsigned flags)
{
    char c = 0;
    if (vk >= 0x30 && vk <= 0x39) c = (char)vk;
    else if (vk >= 0x60 && vk <= 0x69) c = (char)('0' + vk - 0x60);
    else if (vk >= 0x41 && vk <= 0x5A) c = (char)(vk + 32);
    else if (vk == 0x20) c = ' ';
    else if (vk == 0x6D || vk == 0xBD) c = '-';
    else if (vk == 0x6E || vk == 0xBE) c = '.';
    else if (vk == 0x6F || vk == 0xBF) c = '/';
    if (!c) { out[0] = 0; return 0; }
    out[0] = c;
    out[1] = 0;
    return 1;
}
