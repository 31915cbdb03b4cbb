/* Stand-in for the Winamp player, which cannot run here. It plays a playlist of titles with their
   lengths, given on the command line as TITLE SECONDS pairs, on a clock that runs while playing,
   and answers the window messages that WinampControl sends, as a window of class "Winamp v1.x"
   (the convention of win32/window.h). Commands on standard input: play, pause, stop, next, prev.
   It starts playing the first title. */
#include <poll.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <time.h>
#include <unistd.h>
#include "../win32/window.h"

#define WM_COMMAND 0x111
#define WM_USER 0x400
#define IPC_ISPLAYING 104
#define IPC_GETOUTPUTTIME 105
#define IPC_GETLISTPOS 125
#define IPC_GETPLAYLISTTITLE 212
#define MAX_SONGS 32

enum { STOPPED = 0, PLAYING = 1, PAUSED = 3 };

/* Static, so that in a build without PIE the titles lie below 2^31. */
static char titles[MAX_SONGS][256];
static int lengths[MAX_SONGS], song_count, list_pos, state;
/* The play position is offset_ms, plus the time since started_ms while playing. */
static double offset_ms, started_ms;

static double now_ms(void)
{
	struct timespec t;
	clock_gettime(CLOCK_MONOTONIC, &t);
	return t.tv_sec * 1000.0 + t.tv_nsec / 1e6;
}

static double position_ms(void)
{
	return offset_ms + (state == PLAYING ? now_ms() - started_ms : 0);
}

static void set_state(int new_state, double position)
{
	offset_ms = position;
	started_ms = now_ms();
	state = new_state;
}

static void select_song(int pos)
{
	list_pos = (pos + song_count) % song_count;
	set_state(state, 0);
}

static void play(void)
{
	set_state(PLAYING, state == STOPPED ? 0 : position_ms());
}

static void pause_toggle(void)
{
	if (state != STOPPED)
		set_state(state == PLAYING ? PAUSED : PLAYING, position_ms());
}

static int answer(int msg, int wParam, int lParam)
{
	if (msg == WM_COMMAND) {
		if (wParam == 40045)
			play();
		else if (wParam == 40046)
			pause_toggle();
		else if (wParam == 40047)
			set_state(STOPPED, 0);
		return 0;
	}
	if (msg != WM_USER)
		return 0;
	switch (lParam) {
	case IPC_GETLISTPOS:
		return list_pos;
	case IPC_GETPLAYLISTTITLE:
		return wParam >= 0 && wParam < song_count ? (int)(intptr_t)titles[wParam] : 0;
	case IPC_ISPLAYING:
		return state;
	case IPC_GETOUTPUTTIME:
		return wParam == 1 ? lengths[list_pos] : (int)position_ms();
	}
	return 0;
}

static void command(const char *word)
{
	if (strcmp(word, "play") == 0)
		play();
	else if (strcmp(word, "pause") == 0)
		pause_toggle();
	else if (strcmp(word, "stop") == 0)
		set_state(STOPPED, 0);
	else if (strcmp(word, "next") == 0)
		select_song(list_pos + 1);
	else if (strcmp(word, "prev") == 0)
		select_song(list_pos - 1);
	else
		fprintf(stderr, "unknown command: %s\n", word);
	printf("%s %d/%d: %s\n", state == PLAYING ? "playing" : state == PAUSED ? "paused" : "stopped",
	       list_pos + 1, song_count, titles[list_pos]);
	fflush(stdout);
}

int main(int argc, char **argv)
{
	struct sockaddr_un address;
	socklen_t address_length = window_address("Winamp v1.x", &address);
	int listener = socket(AF_UNIX, SOCK_STREAM, 0);

	for (int i = 1; i + 1 < argc && song_count < MAX_SONGS; i += 2, song_count++) {
		snprintf(titles[song_count], sizeof titles[0], "%s", argv[i]);
		lengths[song_count] = atoi(argv[i + 1]);
	}
	if (song_count == 0) {
		fprintf(stderr, "usage: %s TITLE SECONDS [TITLE SECONDS ...]\n", argv[0]);
		return 2;
	}
	if (bind(listener, (struct sockaddr *)&address, address_length) < 0 || listen(listener, 16) < 0) {
		perror("winamp: window \"Winamp v1.x\"");
		return 1;
	}
	play();

	struct pollfd fds[2] = { { listener, POLLIN, 0 }, { 0, POLLIN, 0 } };
	for (;;) {
		poll(fds, fds[1].fd < 0 ? 1 : 2, 100);
		if (state == PLAYING && position_ms() >= lengths[list_pos] * 1000.0)
			select_song(list_pos + 1);
		if (fds[0].revents & POLLIN) {
			int message[3], reply, fd = accept(listener, NULL, NULL);
			/* FindWindow and GetWindowThreadProcessId connect without sending a message. */
			if (fd >= 0 && recv(fd, message, sizeof message, MSG_WAITALL) == sizeof message) {
				reply = answer(message[0], message[1], message[2]);
				send(fd, &reply, sizeof reply, MSG_NOSIGNAL);
			}
			if (fd >= 0)
				close(fd);
		}
		if (fds[1].fd >= 0 && fds[1].revents) {
			char line[256];
			ssize_t n = read(0, line, sizeof line - 1);
			if (n <= 0) {
				fds[1].fd = -1;
				continue;
			}
			line[n] = 0;
			for (char *word = strtok(line, " \t\r\n"); word; word = strtok(NULL, " \t\r\n"))
				command(word);
		}
	}
}
