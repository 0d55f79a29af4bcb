#!/bin/bash
# Construit tout, crée une base de test neuve, puis lance tous les tests (mono, xunit, xvfb).
set -e
cd "$(dirname "$0")/.."
dotnet build QUAMERA.sln -nologo -v q
bash database/creer_base.sh /var/lib/firebird/3.0/data/tests/data.gdb --neuve
paquets=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
xvfb-run -a mono "$paquets/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll "$@"
