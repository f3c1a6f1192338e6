/* Part of the stand-in for the C5100 battery analyzer (stubs/C5100Analyzer): the modem lines of
 * the serial port it lacks. Mono 6.8's SerialPort.Open() reads and sets DTR/RTS with
 * TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC; a pseudo-terminal answers those with ENOTTY or EINVAL.
 * Loaded with LD_PRELOAD, this answers them on a tty as a port with DTR, RTS, CTS, DSR and CD up.
 * Build (start.sh does it): gcc -shared -fPIC -O2 -o bin/ptyshim.so ptyshim.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int rc = real_ioctl(fd, request, arg);
    int err = errno;
    if (rc == -1 && (err == ENOTTY || err == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC) &&
        isatty(fd))
    {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        return 0;
    }
    errno = err;
    return rc;
}
