/*
 * Stand-in for the modem lines of a serial port, for the stand-in serial line (serial-line). A
 * small LD_PRELOAD library: ioctl hands each call to the real one, and where a pseudo-terminal,
 * which has no modem lines, answers TIOCMGET, TIOCMSET, TIOCMBIS or TIOCMBIC with ENOTTY, it
 * answers as a port whose modem lines carry no signals. Mono's SerialPort sets DTR when it opens
 * a port, and so it can open the pty's end.
 * Build: gcc -shared -fPIC -o ptyline.so ptyline.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list args;
	void *arg;
	int result;

	va_start(args, request);
	arg = va_arg(args, void *);
	va_end(args);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	result = real_ioctl(fd, request, arg);
	if (result == -1 && errno == ENOTTY && isatty(fd) &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET)
			*(int *)arg = 0;
		return 0;
	}
	return result;
}
