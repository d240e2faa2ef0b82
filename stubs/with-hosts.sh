#!/bin/bash
# Runs a command with the stand-ins for the hosts that NapsterScrobbler needs and this machine
# lacks: libUser32.so (User32.dll, the Napster player and MSN Messenger, from user32.c), the
# Last.fm stand-in (lastfm.py, reached as http_proxy) and the per-user Run key of Mono's registry.
# Without a DISPLAY the command runs under xvfb-run, with openbox as the window manager that
# minimizes windows. The Last.fm stand-in stops when the command ends.
#
#   NAPSTER_PLAYER_FILE  the player's Static texts, one a line (default stubs/bin/player.txt;
#                        while it is missing Napster is not running)
#   MSN_MESSENGER_FILE   the messenger's log of WM_COPYDATA (default stubs/bin/msn.txt)
#   LASTFM_LOG           the stand-in's log (default stubs/bin/lastfm.log)
#   LASTFM_ACCOUNT       the stand-in's account, user:password (default listener:napster)
set -e
stubs="$(cd "$(dirname "$0")" && pwd)"
mkdir -p "$stubs/bin"
gcc -shared -fPIC -o "$stubs/bin/libUser32.so" "$stubs/user32.c"
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"

export NAPSTER_PLAYER_FILE="${NAPSTER_PLAYER_FILE:-$stubs/bin/player.txt}"
export MSN_MESSENGER_FILE="${MSN_MESSENGER_FILE:-$stubs/bin/msn.txt}"
export LASTFM_LOG="${LASTFM_LOG:-$stubs/bin/lastfm.log}"
export LASTFM_ACCOUNT="${LASTFM_ACCOUNT:-listener:napster}"
export LD_LIBRARY_PATH="$stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
export http_proxy="http://127.0.0.1:$port"

python3 "$stubs/lastfm.py" --port "$port" --log "$LASTFM_LOG" --account "$LASTFM_ACCOUNT" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do
    python3 -c "import socket; socket.create_connection(('127.0.0.1', $port))" 2>/dev/null && break
    sleep 0.1
done

if [ -z "$DISPLAY" ]; then
    xvfb-run -a bash -c 'openbox >/dev/null 2>&1 & sleep 1; "$@"' with-hosts "$@"
else
    "$@"
fi
