/*
 * Stand-in for the modem-control lines of a serial cable (RTS/DTR out, CTS/DSR/CD in) on a socat
 * pty pair. A Linux pty has no modem lines, so Mono's SerialPort.Open fails there with
 * "Inappropriate ioctl for device". Loaded with LD_PRELOAD, this wraps ioctl: when the kernel
 * refuses TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC on a pty, the lines are kept per descriptor here and
 * the far end is reported as ready (CTS, DSR and CD on), as a null-modem cable would. Every other
 * call goes to the real ioctl unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

#define MAX_FD 1024
static int lines[MAX_FD];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == 0 || errno != ENOTTY || fd < 0 || fd >= MAX_FD || arg == 0)
        return ret;
    switch (request) {
    case TIOCMGET:
        *(int *)arg = lines[fd] | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        return 0;
    case TIOCMSET:
        lines[fd] = *(int *)arg;
        return 0;
    case TIOCMBIS:
        lines[fd] |= *(int *)arg;
        return 0;
    case TIOCMBIC:
        lines[fd] &= ~*(int *)arg;
        return 0;
    }
    return ret;
}
