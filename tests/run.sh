#!/usr/bin/env bash
# Builds the installer, its stand-ins and the tests; starts the stand-in servers (licence server on
# 5080, Power BI on 5081, SQL Server on 14330), puts the schtasks stand-in on PATH, runs the tests
# under Mono inside Xvfb and stops the servers. Installs Mono and Xvfb with apt-get when they are
# missing.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-runtime mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb xauth
fi
dotnet build tests/KiwiInstaller.Tests/KiwiInstaller.Tests.csproj
for servidor in ServidorLicencias ServidorPowerBI ServidorSql; do
  dotnet build "stubs/$servidor/$servidor.csproj"
done
paquetes=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
salida=tests/KiwiInstaller.Tests/bin/Debug/net48
cp stubs/Sage.ES.S200c.PowerBI/Sage.ES.S200c.PowerBI.json "$salida/"

# The tests find the licence server's folder and the schtasks stand-in's file under TMPDIR.
export TMPDIR=$(mktemp -d)
mkdir "$TMPDIR/licencias"
dotnet stubs/ServidorLicencias/bin/Debug/net10.0/ServidorLicencias.dll 5080 "$TMPDIR/licencias" 1580000 &
servidores=$!
dotnet stubs/ServidorPowerBI/bin/Debug/net10.0/ServidorPowerBI.dll 5081 &
servidores="$servidores $!"
dotnet stubs/ServidorSql/bin/Debug/net10.0/ServidorSql.dll 14330 sa Sage.2024 &
servidores="$servidores $!"
trap 'kill $servidores; rm -rf "$TMPDIR"' EXIT
for puerto in 5080 5081 14330; do
  until (exec 3<>"/dev/tcp/127.0.0.1/$puerto") 2>/dev/null; do sleep 0.2; done
done

export PATH="$PWD/stubs/schtasks:$PATH"
cd "$salida"
MONO_IOMAP=all xvfb-run -a mono "$paquetes/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" KiwiInstaller.Tests.dll
