#!/usr/bin/env bash
# Builds and starts the stand-in servers (stubs/FXServer) and the program; stops the servers when
# the program ends. Without a display it runs under xvfb-run. Output goes to ./artifacts.
set -euo pipefail
cd "$(dirname "$0")/.."
out=${ARTIFACTS:-artifacts}
dotnet build stubs/FXServer/FXServer.csproj -nologo -v q --artifacts-path "$out"
mono "$out/bin/FXServer/debug/FXServer.exe" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 2
export MONO_IOMAP=all MONO_WINFORMS_XIM_STYLE=disabled
if [ -n "${DISPLAY:-}" ]; then
  mono "$out/bin/Lanvibex/debug/Lanvibex.exe" "$@"
else
  xvfb-run -a -s "-screen 0 1280x800x24" mono "$out/bin/Lanvibex/debug/Lanvibex.exe" "$@"
fi
