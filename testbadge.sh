#!/bin/bash
# Démarre TestBadge : construit, crée sa base Firebird si elle manque, puis le lance avec mono.
set -e
cd "$(dirname "$0")"
dotnet build TestBadge/TestBadge.csproj -nologo -v q
bash database/creer_base.sh /var/lib/firebird/3.0/data/testbadge.fdb
exec mono TestBadge/bin/Debug/net48/TestBadge.exe
