#!/usr/bin/env bash
# Builds and starts the desktop program under Xvfb with its stand-ins from stubs/: the maker's
# server (reached as the HTTP proxy) and the web browser (xdg-open, logging to $XDG_OPEN_LOG).
# DISPLAY set: the window opens there; otherwise on a new Xvfb screen.
set -euo pipefail
cd "$(dirname "$0")"
here=$PWD
dotnet build VellaTro/VellaTro.csproj -nologo -v q
port=${BOOKS_SERVER_PORT:-8765}
python3 stubs/server/books_server.py stubs/server/files "$port" &
server=$!
trap 'kill $server' EXIT
export MONO_IOMAP=all http_proxy=http://127.0.0.1:$port PATH="$here/stubs/browser:$PATH"
export XDG_OPEN_LOG=${XDG_OPEN_LOG:-/tmp/xdg-open.log}
cd VellaTro/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then mono VellaTro.exe; else xvfb-run -a -s "-screen 0 1280x1024x24" mono VellaTro.exe; fi
