/*
 * Stand-in for a UART's modem lines (DTR, RTS) on the pseudo-terminal that stands in for COM7:.
 * Mono sets DTR and RTS with TIOCMGET/TIOCMSET, which a pseudo-terminal refuses with ENOTTY.
 * Loaded with LD_PRELOAD, this ioctl keeps those lines per descriptor when the real call answers
 * ENOTTY, and passes every other call through.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

#define MAX_DESCRIPTORS 4096

static int modem_lines[MAX_DESCRIPTORS];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *argument;
    int result;

    va_start(args, request);
    argument = va_arg(args, void *);
    va_end(args);

    if (real_ioctl == NULL)
    {
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    }
    result = real_ioctl(fd, request, argument);
    if (result == -1 && errno == ENOTTY && fd >= 0 && fd < MAX_DESCRIPTORS)
    {
        if (request == TIOCMGET)
        {
            *(int *)argument = modem_lines[fd];
            return 0;
        }
        if (request == TIOCMSET)
        {
            modem_lines[fd] = *(const int *)argument;
            return 0;
        }
    }
    return result;
}
