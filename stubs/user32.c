/* Stand-in for Windows' user32.dll under Mono: PostMessage answers success, GetKeyState reports no key down. */
int PostMessage(void *hWnd, unsigned int msg, int wParam, int lParam) { return 1; }
short GetKeyState(int vKey) { return 0; }
