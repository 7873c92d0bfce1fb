#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono with a virtual display.
# Output goes to ./artifacts, or to $ARTIFACTS where that is set.
set -euo pipefail
cd "$(dirname "$0")/.."
out=${ARTIFACTS:-artifacts}
dotnet build tests/Lanvibex.Tests.csproj -nologo -v q --artifacts-path "$out"
nuget=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
MONO_IOMAP=all xvfb-run -a mono "$nuget/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  "$out/bin/Lanvibex.Tests/debug/Lanvibex.Tests.dll" -noshadow "$@"
