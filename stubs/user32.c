/* Stand-in for Windows' User32.dll and the windows behind it, for running NapsterScrobbler under
 * Mono on Linux, where Mono loads it for DllImport("User32.dll") as libUser32.so from
 * LD_LIBRARY_PATH. Build: gcc -shared -fPIC -o libUser32.so user32.c
 *
 * The Napster player: its main window "PPAppFrameClass"/"Napster" exists while the file named by
 * NAPSTER_PLAYER_FILE exists. Below it lie CUISplitterWindow, #32770, CUIHorSplitterWindow and
 * #32770, and in the last one a Static control for each line of that file, in order (position
 * m:ss, length m:ss, an unused one, artist, album, title, a seventh). The file is read again at
 * each call, so writing it is how the player plays, pauses and stops.
 *
 * MSN Messenger: one "MsnMsgrUIManager" top-level window exists while MSN_MESSENGER_FILE is set;
 * each WM_COPYDATA it gets appends a line to that file. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NAPSTER_MAIN 1
#define NAPSTER_DIALOG 5
#define FIRST_STATIC 10
#define MAX_STATICS 16
#define MSN_WINDOW 100
#define WM_GETTEXTLENGTH 14
#define WM_COPYDATA 74

static int same(const char *a, const char *b)
{
    return a != NULL && b != NULL && strcmp(a, b) == 0;
}

/* Reads the player file into lines; returns how many there are, or -1 when there is no file. */
static int player_lines(char lines[MAX_STATICS][256])
{
    const char *name = getenv("NAPSTER_PLAYER_FILE");
    FILE *f = name ? fopen(name, "r") : NULL;
    int n = 0;
    if (f == NULL)
        return -1;
    while (n < MAX_STATICS && fgets(lines[n], 256, f) != NULL) {
        lines[n][strcspn(lines[n], "\r\n")] = '\0';
        n++;
    }
    fclose(f);
    return n;
}

int FindWindow(const char *className, const char *windowName)
{
    char lines[MAX_STATICS][256];
    if (same(className, "PPAppFrameClass") && same(windowName, "Napster") && player_lines(lines) >= 0)
        return NAPSTER_MAIN;
    return 0;
}

int FindWindowEx(int parent, int childAfter, const char *className, const char *windowName)
{
    static const char *path[] = { "CUISplitterWindow", "#32770", "CUIHorSplitterWindow", "#32770" };
    char lines[MAX_STATICS][256];
    int count;
    (void)windowName;
    if (parent == 0)
        return same(className, "MsnMsgrUIManager") && childAfter == 0 && getenv("MSN_MESSENGER_FILE") ? MSN_WINDOW : 0;
    if (parent >= NAPSTER_MAIN && parent < NAPSTER_DIALOG)
        return childAfter == 0 && same(className, path[parent - NAPSTER_MAIN]) ? parent + 1 : 0;
    if (parent != NAPSTER_DIALOG || !same(className, "Static"))
        return 0;
    count = player_lines(lines);
    if (childAfter == 0)
        return count > 0 ? FIRST_STATIC : 0;
    return childAfter + 1 - FIRST_STATIC < count ? childAfter + 1 : 0;
}

/* Copies the text of a Static control into buf; returns its length, or -1 for no such control. */
static int static_text(int hWnd, char *buf, int size)
{
    char lines[MAX_STATICS][256];
    int count = player_lines(lines);
    int index = hWnd - FIRST_STATIC;
    if (index < 0 || index >= count || size <= 0)
        return -1;
    snprintf(buf, size, "%s", lines[index]);
    return (int)strlen(lines[index]);
}

int SendMessage(int hWnd, int msg, int wParam, long lParam)
{
    char text[256];
    (void)lParam;
    if (msg == WM_GETTEXTLENGTH) {
        int len = static_text(hWnd, text, sizeof text);
        return len < 0 ? 0 : len;
    }
    if (msg == WM_COPYDATA && hWnd == MSN_WINDOW && getenv("MSN_MESSENGER_FILE")) {
        /* On a 64-bit Mono the COPYDATASTRUCT address is cut to 32 bits, so its content is not
         * read: the line only records that a notice arrived. */
        FILE *f = fopen(getenv("MSN_MESSENGER_FILE"), "a");
        if (f != NULL) {
            fputs("WM_COPYDATA\n", f);
            fclose(f);
        }
        return 1;
    }
    return 0;
}

int GetWindowText(int hWnd, char *text, int count)
{
    int len = static_text(hWnd, text, count);
    if (len < 0) {
        if (count > 0)
            text[0] = '\0';
        return 0;
    }
    return (int)strlen(text);
}
