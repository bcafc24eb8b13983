#!/usr/bin/env bash
# Builds the program, its stand-ins and the tests, starts the SQL Server and vendor service
# stand-ins on 127.0.0.1 with a fresh store and data folder, runs the xunit tests under Mono and
# Xvfb, and ends with the line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
root=$(pwd)
work=$(mktemp -d)
export VENDOR_DATA="$work/vdata" MONO_IOMAP=all

dotnet build stubs/SqlServer -c Release -v q -nologo || exit 1
dotnet build stubs/VendorServer -c Release -v q -nologo || exit 1
dotnet build tests -c Release -v q -nologo || exit 1

cp -r stubs/VendorServer/data "$VENDOR_DATA"
dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll 14330 "$work/pos.sqlite" src/schema.sql > "$work/sql.log" 2>&1 &
sql=$!
dotnet stubs/VendorServer/bin/Release/net10.0/VendorServer.dll 18080 "$VENDOR_DATA" > "$work/vendor.log" 2>&1 &
vendor=$!
trap 'kill $sql $vendor 2>/dev/null' EXIT
for port in 14330 18080; do
  for i in $(seq 1 100); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done

# The runner runs in the tests' own folder and application domain, so AppDomain.BaseDirectory ends
# with a separator as it does for the program, and the tests' settings are its configuration.
out=tests/bin/Release/net48
cp ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.runner.*.dll "$out"/
cp "$out"/WindowsFormsApplication2.Tests.dll.config "$out"/xunit.console.exe.config
(cd "$out" && xvfb-run -a mono xunit.console.exe WindowsFormsApplication2.Tests.dll -noappdomain -parallel none "$@") | tee "$work/out.txt"
summary=$(grep -E "Total: [0-9]+" "$work/out.txt" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<< "$summary")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<< "$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<< "$summary")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<< "$summary")
[ -n "$total" ] || { echo "0 passed, 1 failed"; exit 1; }
echo "$((total - failed - errors - skipped)) passed, $((failed + errors)) failed"
[ "$((failed + errors))" -eq 0 ]
