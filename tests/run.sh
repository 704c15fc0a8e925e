#!/usr/bin/env bash
# Builds the installer, its stand-ins and the tests, and runs the tests under Mono inside Xvfb.
# Installs Mono and Xvfb with apt-get when they are missing.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-runtime mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb xauth
fi
dotnet build tests/KiwiInstaller.Tests/KiwiInstaller.Tests.csproj
paquetes=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
cd tests/KiwiInstaller.Tests/bin/Debug/net48
MONO_IOMAP=all xvfb-run -a mono "$paquetes/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" KiwiInstaller.Tests.dll
