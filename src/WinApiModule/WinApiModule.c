/*
 * WinApiModule.dll - the native part of Note Carrier.
 * It sets a global Ctrl+Alt+N hotkey hook that signals a named event,
 * and finds the screen rectangle of a notification-area icon by its tooltip.
 */
#include <windows.h>
#include <commctrl.h>
#include <wchar.h>

#define EXPORT __declspec(dllexport)

static HINSTANCE hInstance;   // Needed by SetWindowsHookEx for a hook procedure in a DLL.
static HHOOK hHook;           // Zero while no hook is installed.
static HANDLE hEventNew;      // Kept open so frmMain.HookNewEvent can open it by name.

BOOL WINAPI DllMain(HINSTANCE hinst, DWORD reason, LPVOID reserved)
{
    (void)reserved;
    if (reason == DLL_PROCESS_ATTACH)
    {
        hInstance = hinst;
        DisableThreadLibraryCalls(hinst);
    }
    return TRUE;
}

// Runs on the thread that installed the hook, for every key in the system.
static LRESULT CALLBACK KeyboardProc(int nCode, WPARAM wParam, LPARAM lParam)
{
    if (nCode == HC_ACTION && (wParam == WM_KEYDOWN || wParam == WM_SYSKEYDOWN))
    {
        const KBDLLHOOKSTRUCT *k = (const KBDLLHOOKSTRUCT *)lParam;
        // The modifiers were pressed earlier, so their async state is already up to date.
        if (k->vkCode == 'N' && (GetAsyncKeyState(VK_CONTROL) & 0x8000)
            && (GetAsyncKeyState(VK_MENU) & 0x8000))
            SetEvent(hEventNew);
    }
    // The key is never swallowed; other hooks and windows still get it.
    return CallNextHookEx(hHook, nCode, wParam, lParam);
}

EXPORT void StartHook(void)
{
    // Auto-reset, so each signal releases exactly one wait in HookNewEvent.
    if (hEventNew == NULL)
        hEventNew = CreateEventW(NULL, FALSE, FALSE, L"EventHotKeysNoteCarrier_New");
    // InitializeNoteCarrier can run twice; one hook is enough.
    if (hHook == NULL)
        hHook = SetWindowsHookExW(WH_KEYBOARD_LL, KeyboardProc, hInstance, 0);
}

EXPORT void EndHook(void)
{
    if (hHook != NULL)
    {
        UnhookWindowsHookEx(hHook);
        hHook = NULL;
    }
}

// A timeout keeps a hung explorer from freezing the caller's UI thread.
static LRESULT Send(HWND hwnd, UINT msg, WPARAM wParam, LPARAM lParam)
{
    DWORD_PTR result = 0;
    if (!SendMessageTimeoutW(hwnd, msg, wParam, lParam, SMTO_ABORTIFHUNG, 1000, &result))
        return 0;
    return (LRESULT)result;
}

#define TEXT_CHARS 1024

// Searches one tray toolbar; returns TRUE and fills *r when a button matches.
static BOOL FindInToolbar(HWND toolbar, const wchar_t *title, RECT *r)
{
    DWORD pid = 0;
    HANDLE process;
    BYTE *remote;
    BOOL found = FALSE;
    int count, i;
    size_t titleLen = wcslen(title);

    if (toolbar == NULL || GetWindowThreadProcessId(toolbar, &pid) == 0)
        return FALSE;
    process = OpenProcess(PROCESS_VM_OPERATION | PROCESS_VM_READ | PROCESS_VM_WRITE, FALSE, pid);
    if (process == NULL)
        return FALSE;

    // The toolbar writes its answers into this memory, which must lie in the explorer process.
    // Layout: TBBUTTON, then RECT, then the text.
    remote = VirtualAllocEx(process, NULL, sizeof(TBBUTTON) + sizeof(RECT) + TEXT_CHARS * sizeof(wchar_t),
                            MEM_COMMIT | MEM_RESERVE, PAGE_READWRITE);
    if (remote != NULL)
    {
        BYTE *remoteRect = remote + sizeof(TBBUTTON);
        BYTE *remoteText = remoteRect + sizeof(RECT);
        count = (int)Send(toolbar, TB_BUTTONCOUNT, 0, 0);
        for (i = 0; i < count && !found; i++)
        {
            TBBUTTON button;
            RECT item;
            wchar_t text[TEXT_CHARS];
            int len;

            // TB_GETBUTTONTEXTW wants the command id, which only TB_GETBUTTON gives.
            if (!Send(toolbar, TB_GETBUTTON, i, (LPARAM)remote)
                || !ReadProcessMemory(process, remote, &button, sizeof(button), NULL))
                continue;
            // Asking with no buffer first gives the length, so the text cannot overrun ours.
            len = (int)Send(toolbar, TB_GETBUTTONTEXTW, button.idCommand, 0);
            if (len <= 0 || len >= TEXT_CHARS || (size_t)len < titleLen)
                continue;
            Send(toolbar, TB_GETBUTTONTEXTW, button.idCommand, (LPARAM)remoteText);
            if (!ReadProcessMemory(process, remoteText, text, (len + 1) * sizeof(wchar_t), NULL))
                continue;
            text[len] = L'\0';
            if (_wcsnicmp(text, title, titleLen) != 0)
                continue;
            // Hidden buttons have no rectangle, so the search goes on past them.
            if (!Send(toolbar, TB_GETITEMRECT, i, (LPARAM)remoteRect)
                || !ReadProcessMemory(process, remoteRect, &item, sizeof(item), NULL))
                continue;
            // The rectangle is in toolbar client coordinates; the caller wants screen ones.
            MapWindowPoints(toolbar, NULL, (POINT *)&item, 2);
            *r = item;
            found = TRUE;
        }
        VirtualFreeEx(process, remote, 0, MEM_RELEASE);
    }
    CloseHandle(process);
    return found;
}

EXPORT RECT GetIconPositionByTitle(const wchar_t *title)
{
    RECT r = { 0, 0, 0, 0 };
    HWND hwnd;

    if (title == NULL)
        return r;
    // Icons shown on the taskbar. Each step checks for NULL, because FindWindowEx with
    // no parent would search the top-level windows instead.
    hwnd = FindWindowW(L"Shell_TrayWnd", NULL);
    if (hwnd) hwnd = FindWindowExW(hwnd, NULL, L"TrayNotifyWnd", NULL);
    if (hwnd) hwnd = FindWindowExW(hwnd, NULL, L"SysPager", NULL);
    if (hwnd) hwnd = FindWindowExW(hwnd, NULL, L"ToolbarWindow32", NULL);
    if (hwnd && FindInToolbar(hwnd, title, &r))
        return r;
    // Icons moved to the overflow window behind the arrow.
    hwnd = FindWindowW(L"NotifyIconOverflowWindow", NULL);
    if (hwnd) hwnd = FindWindowExW(hwnd, NULL, L"ToolbarWindow32", NULL);
    if (hwnd)
        FindInToolbar(hwnd, title, &r);
    return r;
}
