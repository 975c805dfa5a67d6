/* Stand-in for the two functions of Windows' user32.dll that the exchange utility calls, for
 * Mono under X11: FindWindow finds a window whose title is the given text (0 when none) and
 * ShowWindow maps and raises it. The build makes user32.dll from this file beside the program,
 * where Mono loads it from. */
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>

static int has_title(Display *d, Window w, const char *title)
{
    Atom utf8 = XInternAtom(d, "UTF8_STRING", False), type;
    int format, same = 0;
    unsigned long count, rest;
    unsigned char *name = NULL;
    char *plain = NULL;
    if (XGetWindowProperty(d, w, XInternAtom(d, "_NET_WM_NAME", False), 0, 1024, False, utf8,
                           &type, &format, &count, &rest, &name) == Success && name) {
        same = strcmp((char *)name, title) == 0;
        XFree(name);
    }
    if (!same && XFetchName(d, w, &plain) && plain) {
        same = strcmp(plain, title) == 0;
        XFree(plain);
    }
    return same;
}

static Window search(Display *d, Window parent, const char *title)
{
    Window root, up, *children = NULL, found = 0;
    unsigned int n, i;
    if (!XQueryTree(d, parent, &root, &up, &children, &n))
        return 0;
    for (i = 0; i < n && !found; i++)
        found = has_title(d, children[i], title) ? children[i] : search(d, children[i], title);
    if (children)
        XFree(children);
    return found;
}

int FindWindow(const char *class_name, const char *window_name)
{
    Display *d = XOpenDisplay(NULL);
    Window found = 0;
    (void)class_name;
    if (!d || !window_name)
        return 0;
    found = search(d, DefaultRootWindow(d), window_name);
    XCloseDisplay(d);
    return (int)found;
}

int ShowWindow(int window, int command)
{
    Display *d = XOpenDisplay(NULL);
    (void)command;
    if (!d || !window)
        return 0;
    XMapRaised(d, (Window)window);
    XCloseDisplay(d);
    return 1;
}
