/* The window convention of the stand-ins in stubs/: a "window" is a process listening on an
   abstract Unix socket named after its window class. A message is one connection: three ints
   (msg, wParam, lParam) sent, one int answered, then the connection is closed. */
#include <stddef.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/un.h>

/* Fills in the socket address of a window class; returns its length, or 0 if the name is too long. */
static socklen_t window_address(const char *window_class, struct sockaddr_un *address)
{
	size_t length = strlen(window_class);
	memset(address, 0, sizeof *address);
	address->sun_family = AF_UNIX;
	if (length + 1 > sizeof address->sun_path)
		return 0;
	memcpy(address->sun_path + 1, window_class, length);
	return offsetof(struct sockaddr_un, sun_path) + 1 + length;
}
