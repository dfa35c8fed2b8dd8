#!/usr/bin/env bash
# Builds and starts the desktop program under Xvfb with its stand-ins from stubs/.
# DISPLAY set: the window opens there; otherwise on a new Xvfb screen.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build 001_VellaTro/VellaTro.csproj -nologo -v q
cd 001_VellaTro/bin/Debug/net48
if [ -n "${DISPLAY:-}" ]; then exec mono VellaTro.exe; fi
exec xvfb-run -a -s "-screen 0 1280x1024x24" mono VellaTro.exe
