#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono with a virtual display.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build tests/Lanvibex.Tests.csproj -nologo -v q
nuget=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
MONO_IOMAP=all xvfb-run -a mono "$nuget/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Debug/net48/Lanvibex.Tests.dll -noshadow "$@"
