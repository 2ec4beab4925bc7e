/* Stand-in for the two user32.dll calls ComponentControl makes (FindWindow, GetWindowRect), built
   into libuser32.so beside dashboard.exe, where Mono finds it for [DllImport("user32.dll")].
   This desktop has no window with the caption it looks for: FindWindow finds none (0), and
   GetWindowRect leaves the rectangle as it was given (empty) and reports failure. */

typedef struct { int left, top, right, bottom; } RECT;

unsigned int FindWindow(const char *class_name, const char *window_name)
{
    (void)class_name;
    (void)window_name;
    return 0;
}

int GetWindowRect(int hwnd, RECT *rc)
{
    (void)hwnd;
    (void)rc;
    return 0;
}
