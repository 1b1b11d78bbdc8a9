#!/usr/bin/env bash
# Starts the stand-ins (stubs/services.sh) and the program, under Xvfb when no display is set.
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
bash "$top/stubs/services.sh"
dotnet build "$top/src/OUTInterface/OUTInterface.csproj" -nologo -v q
cd "$top/src/OUTInterface/bin/Debug/net48"
export MONO_IOMAP=all
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a -s "-screen 0 1280x900x24" mono OUTInterface.exe
else
  exec mono OUTInterface.exe
fi
