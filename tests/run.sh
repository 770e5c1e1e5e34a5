#!/usr/bin/env bash
# Builds the solution and runs every test under Mono (and Xvfb, for tests that make forms).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build EE.sln -nologo -v q
console=$(dotnet msbuild tests/EETests/EETests.csproj -nologo -getProperty:XunitConsole)
xvfb-run -a mono "$console" tests/EETests/bin/EETests.dll
