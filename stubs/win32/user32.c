/* Stand-in for the window functions of user32.dll that HyperLyrics calls (Mono has none): a window
   is a process that follows the convention of window.h. A handle numbers a window class that was
   found; no connection is kept open between calls. */
#define _GNU_SOURCE
#include <stdint.h>
#include <unistd.h>
#include "window.h"

#define MAX_WINDOWS 64
static char found_classes[MAX_WINDOWS][108];
static int found_count;

static int connect_class(const char *window_class)
{
	struct sockaddr_un address;
	socklen_t length = window_address(window_class, &address);
	int fd = length ? socket(AF_UNIX, SOCK_STREAM, 0) : -1;
	if (fd >= 0 && connect(fd, (struct sockaddr *)&address, length) < 0) {
		close(fd);
		fd = -1;
	}
	return fd;
}

static int connect_window(intptr_t hWnd)
{
	if (hWnd < 1 || hWnd > found_count)
		return -1;
	return connect_class(found_classes[hWnd - 1]);
}

/* Returns the handle of the window of that class, or 0 when no process listens for it. */
intptr_t FindWindow(const char *lpClassName, const char *lpWindowName)
{
	int fd = lpClassName ? connect_class(lpClassName) : -1;
	if (fd < 0)
		return 0;
	close(fd);
	for (int i = 0; i < found_count; i++)
		if (strcmp(found_classes[i], lpClassName) == 0)
			return i + 1;
	if (found_count == MAX_WINDOWS)
		return 0;
	strcpy(found_classes[found_count], lpClassName);
	return ++found_count;
}

int SendMessage(intptr_t hWnd, int Msg, int wParam, int lParam)
{
	int message[3] = { Msg, wParam, lParam }, answer = 0;
	int fd = connect_window(hWnd);
	if (fd < 0)
		return 0;
	if (send(fd, message, sizeof message, 0) != sizeof message ||
	    recv(fd, &answer, sizeof answer, MSG_WAITALL) != sizeof answer)
		answer = 0;
	close(fd);
	return answer;
}

/* The window's process id, from the credentials of the listening peer; as thread id, the same. */
unsigned GetWindowThreadProcessId(intptr_t hWnd, unsigned *lpdwProcessId)
{
	struct ucred peer;
	socklen_t length = sizeof peer;
	int fd = connect_window(hWnd);
	*lpdwProcessId = 0;
	if (fd < 0)
		return 0;
	if (getsockopt(fd, SOL_SOCKET, SO_PEERCRED, &peer, &length) == 0)
		*lpdwProcessId = peer.pid;
	close(fd);
	return *lpdwProcessId;
}
