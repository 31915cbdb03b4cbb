#!/usr/bin/env bash
# Builds HyperLyrics, starts the stand-ins of stubs/ (the web servers and the Winamp player) and
# runs the program under Mono, on $DISPLAY or else under xvfb-run. Player commands:
#   echo next > "$WINAMP_COMMANDS"      (play, pause, stop, next, prev)
set -e
cd "$(dirname "$0")"
dotnet build -v q -nologo HyperLyrics.slnx

web_port=${WEB_PORT:-8089}
WINAMP_COMMANDS=${WINAMP_COMMANDS:-/tmp/hyperlyrics-winamp}
python3 stubs/web/server.py "$web_port" &
web=$!
rm -f "$WINAMP_COMMANDS"
mkfifo "$WINAMP_COMMANDS"
stubs/bin/winamp "Some_Artist_-_Some_Song (Live)" 200 "Some_Artist_-_Other_Song" 180 \
	"Another_Band_-_Third_Song" 150 <> "$WINAMP_COMMANDS" &
winamp=$!
trap 'kill $web $winamp; rm -f "$WINAMP_COMMANDS"' EXIT
echo "Winamp stand-in: echo next > $WINAMP_COMMANDS   (play, pause, stop, next, prev)"

export MONO_IOMAP=all http_proxy=http://127.0.0.1:$web_port
exe=src/HyperLyrics/bin/Debug/net48/HyperLyrics.exe
if [ -n "$DISPLAY" ]; then mono "$exe"; else xvfb-run -a mono "$exe"; fi
