#!/usr/bin/env bash
# Builds the program and the stand-ins, starts the SQL Server and vendor service stand-ins on
# 127.0.0.1 (store and data folder under ./run, kept between starts), and opens the main window
# under Mono from the program's own folder (with xvfb-run when there is no display).
set -uo pipefail
cd "$(dirname "$0")"
root=$(pwd)
mkdir -p run
[ -d run/vdata ] || cp -r stubs/VendorServer/data run/vdata
dotnet build stubs/SqlServer -c Release -v q -nologo || exit 1
dotnet build stubs/VendorServer -c Release -v q -nologo || exit 1
dotnet build src -c Release -v q -nologo || exit 1
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll 14330 "$root/run/pos.sqlite" "$root/src/schema.sql" > run/sql.log 2>&1 &
sql=$!
dotnet stubs/VendorServer/bin/Release/net10.0/VendorServer.dll 18080 "$root/run/vdata" > run/vendor.log 2>&1 &
vendor=$!
trap 'kill $sql $vendor 2>/dev/null' EXIT
for port in 14330 18080; do
  for i in $(seq 1 100); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done
cd src/bin/Release/net48
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then mono WindowsFormsApplication2.exe; else xvfb-run -a mono WindowsFormsApplication2.exe; fi
