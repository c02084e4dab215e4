/* Stand-in for the Windows API "user32": AnimateWindow, which Mono does not have. It does nothing
   and reports success, so the notice shows without its slide and fade. */
int AnimateWindow(void *hwnd, int dwTime, int dwFlags)
{
    return 1;
}
