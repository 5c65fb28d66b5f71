/* Stand-in for the Windows user32 calls with which QuickFields.exe finds the window of an instance
 * already running and hands it a session file, under Mono on X11; mapped by the dllmap in QuickFields.exe.config.
 * FindWindow looks through the windows of the X display for the caption (WM_NAME) and class (WM_CLASS) asked for,
 * and answers the handle Mono's WinForms gives such a form: its client window, the only child of the named window.
 * SendMessage posts the message to that window the way Mono's WinForms driver receives posted messages (a
 * ClientMessage of type _SWF_PostMessageAtom carrying hwnd, msg, wParam, lParam), so it reaches the form's WndProc;
 * it returns 0 without waiting for the message to be handled. For WM_COPYDATA the structure and its text are copied
 * into a shared memory area that every process loading this library maps at the same address, so the lParam handed
 * over points at them in the receiving process too. SetWinEventHook/UnhookWinEvent serve the window event hook of the
 * Outlook add-in (WindowEventHook, mapped by Obnevio.Outlook2019Plugin.dll.config): X11 has no WinEvents, so a
 * hook is a handle of its own that no event reaches, released by UnhookWinEvent. Built against libX11.so.6 without
 * its headers: the few Xlib types used are declared here. */
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <unistd.h>

typedef unsigned long Window;
typedef unsigned long Atom;
typedef struct _XDisplay Display;
typedef struct { char *res_name; char *res_class; } XClassHint;
typedef struct {
    int type; unsigned long serial; int send_event; Display *display; Window window;
    Atom message_type; int format; union { char b[20]; short s[10]; long l[5]; } data;
} XClientMessageEvent;
typedef union { int type; XClientMessageEvent xclient; long pad[24]; } XEvent;

extern Display *XOpenDisplay(const char *name);
extern int XCloseDisplay(Display *display);
extern Window XDefaultRootWindow(Display *display);
extern int XQueryTree(Display *display, Window w, Window *root, Window *parent, Window **children, unsigned int *count);
extern int XFetchName(Display *display, Window w, char **name);
extern int XGetClassHint(Display *display, Window w, XClassHint *hint);
extern int XFree(void *data);
extern Atom XInternAtom(Display *display, const char *name, int onlyIfExists);
extern int XSendEvent(Display *display, Window w, int propagate, long mask, XEvent *event);
extern int XSync(Display *display, int discard);
typedef int (*XErrorHandler)(Display *display, void *error);
extern XErrorHandler XSetErrorHandler(XErrorHandler handler);

#define ClientMessage 33
#define WM_COPYDATA 0x004A
/* a ClientMessage carries 32-bit values, so the area lies below 2 GB */
#define COPYDATA_ADDRESS ((void *)0x6A510000UL)
#define COPYDATA_SIZE 65536
#define COPYDATA_TEXT 64

typedef struct { intptr_t dwData; int cbData; char *lpData; } COPYDATASTRUCT;

static void *copyDataArea;

__attribute__((constructor)) static void MapCopyDataArea(void)
{
    char name[64];
    int fd;
    void *area;
    snprintf(name, sizeof name, "/QuickFields-copydata-%u", (unsigned)getuid());
    fd = shm_open(name, O_CREAT | O_RDWR, 0600);
    if (fd < 0)
        return;
    if (ftruncate(fd, COPYDATA_SIZE) == 0)
    {
        area = mmap(COPYDATA_ADDRESS, COPYDATA_SIZE, PROT_READ | PROT_WRITE, MAP_SHARED | MAP_FIXED_NOREPLACE, fd, 0);
        if (area == COPYDATA_ADDRESS)
            copyDataArea = area;
        else if (area != MAP_FAILED)
            munmap(area, COPYDATA_SIZE);
    }
    close(fd);
}

static int Matches(Display *display, Window w, const char *className, const char *caption)
{
    char *name = 0;
    XClassHint hint = { 0, 0 };
    int found = 1;
    if (caption)
    {
        found = XFetchName(display, w, &name) && name && strcmp(name, caption) == 0;
        if (name)
            XFree(name);
    }
    if (found && className)
    {
        found = XGetClassHint(display, w, &hint) &&
            ((hint.res_class && strcmp(hint.res_class, className) == 0) ||
             (hint.res_name && strcmp(hint.res_name, className) == 0));
        if (hint.res_name)
            XFree(hint.res_name);
        if (hint.res_class)
            XFree(hint.res_class);
    }
    return found;
}

static Window Find(Display *display, Window w, const char *className, const char *caption, int depth)
{
    Window root, parent, *children = 0, found = 0;
    unsigned int count = 0, i;
    if (!XQueryTree(display, w, &root, &parent, &children, &count))
        return 0;
    for (i = 0; i < count && !found; i++)
    {
        if (Matches(display, children[i], className, caption))
        {
            Window *inner = 0;
            unsigned int innerCount = 0;
            found = children[i];
            /* Mono's form handle is the client window inside the named one */
            if (XQueryTree(display, found, &root, &parent, &inner, &innerCount) && innerCount == 1)
                found = inner[0];
            if (inner)
                XFree(inner);
        }
        else if (depth < 3)
            found = Find(display, children[i], className, caption, depth + 1);
    }
    if (children)
        XFree(children);
    return found;
}

/* A window closed while it is looked at raises an X error, which by default ends the process */
static int IgnoreError(Display *display, void *error)
{
    (void)display;
    (void)error;
    return 0;
}

void *FindWindow(const char *className, const char *caption)
{
    Display *display;
    Window found;
    XErrorHandler previous;
    /* FindWindowByCaption passes the class as the int 0: only its low half is set */
    if (((uintptr_t)className & 0xFFFFFFFFu) == 0)
        className = 0;
    if ((!className && !caption) || !(display = XOpenDisplay(0)))
        return 0;
    previous = XSetErrorHandler(IgnoreError);
    found = Find(display, XDefaultRootWindow(display), className, caption, 0);
    XSync(display, 0);
    XSetErrorHandler(previous);
    XCloseDisplay(display);
    return (void *)found;
}

intptr_t SendMessage(void *hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
    Display *display;
    XEvent event;
    XErrorHandler previous;
    if (!hWnd)
        return 0;
    if (msg == WM_COPYDATA)
    {
        COPYDATASTRUCT *data = (COPYDATASTRUCT *)lParam, *copy = (COPYDATASTRUCT *)copyDataArea;
        char *text = (char *)copyDataArea + COPYDATA_TEXT;
        if (!copyDataArea || !data)
            return 0;
        copy->dwData = data->dwData;
        copy->cbData = data->cbData;
        copy->lpData = text;
        text[0] = 0;
        if (data->lpData)
            strncat(text, data->lpData, COPYDATA_SIZE - COPYDATA_TEXT - 1);
        lParam = (intptr_t)copy;
    }
    if (!(display = XOpenDisplay(0)))
        return 0;
    memset(&event, 0, sizeof event);
    event.xclient.type = ClientMessage;
    event.xclient.window = (Window)hWnd;
    event.xclient.message_type = XInternAtom(display, "_SWF_PostMessageAtom", 0);
    event.xclient.format = 32;
    event.xclient.data.l[0] = (long)hWnd;
    event.xclient.data.l[1] = msg;
    event.xclient.data.l[2] = (long)wParam;
    event.xclient.data.l[3] = (long)lParam;
    previous = XSetErrorHandler(IgnoreError);
    XSendEvent(display, (Window)hWnd, 0, 0, &event);
    XSync(display, 0);
    XSetErrorHandler(previous);
    XCloseDisplay(display);
    return 0;
}

typedef void (*WinEventProc)(void *hook, unsigned eventType, void *hWnd, int idObject, int idChild, unsigned thread, unsigned time);
typedef struct { unsigned eventMin, eventMax; WinEventProc proc; unsigned idProcess, idThread; } WinEventHook;

void *SetWinEventHook(unsigned eventMin, unsigned eventMax, void *module, WinEventProc proc, unsigned idProcess, unsigned idThread, unsigned flags)
{
    WinEventHook *hook;
    if (!proc || eventMin > eventMax || !(hook = malloc(sizeof *hook)))
        return 0;
    hook->eventMin = eventMin;
    hook->eventMax = eventMax;
    hook->proc = proc;
    hook->idProcess = idProcess;
    hook->idThread = idThread;
    return hook;
}

int UnhookWinEvent(void *hook)
{
    if (!hook)
        return 0;
    free(hook);
    return 1;
}
