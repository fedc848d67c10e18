#!/bin/bash
# Builds every project of Enterprise.sln and runs every test: the net48 tests under Mono with
# xunit.runner.console, the net10 tests with dotnet test. Ends with one line "N passed, N failed".
set -u
cd "$(dirname "$0")"
if [ -f stubs/win32/Makefile ]; then make -s -C stubs/win32 || exit 1; fi
dotnet build Enterprise.sln -c Release -nologo -v q -clp:ErrorsOnly || exit 1
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
results=$(mktemp -d)
passed=0; failed=0
for proj in tests/*/*.csproj; do
  [ -f "$proj" ] || continue
  dir=$(dirname "$proj"); name=$(basename "$proj" .csproj)
  tfm=$(sed -n 's:.*<TargetFramework>\(.*\)</TargetFramework>.*:\1:p' "$proj" | head -1)
  xml="$results/$name.xml"
  if [ "$tfm" = net48 ]; then
    # HOME is the run's own folder: no file dialog state (~/.mono/mwf_config) is left from an earlier, deleted clone
    (cd "$dir/bin/Release/net48" && HOME="$results" MONO_IOMAP=all timeout 1200 xvfb-run -a mono "$runner" "$name.dll" -noshadow -noappdomain -xml "$xml")
    counts=$(sed -n 's/.*<assembly [^>]* passed="\([0-9]*\)" failed="\([0-9]*\)".*/\1 \2/p' "$xml" 2>/dev/null | head -1)
  else
    timeout 1200 dotnet test "$proj" -c Release --no-build -nologo --results-directory "$results" --logger "trx;LogFileName=$name.xml" >"$results/$name.log" 2>&1
    tail -3 "$results/$name.log"
    counts=$(sed -n 's/.*<Counters [^>]* passed="\([0-9]*\)" failed="\([0-9]*\)".*/\1 \2/p' "$xml" 2>/dev/null | head -1)
  fi
  if [ -z "$counts" ]; then echo "$name: the tests did not run"; failed=$((failed + 1)); continue; fi
  set -- $counts
  echo "$name: $1 passed, $2 failed"
  passed=$((passed + $1)); failed=$((failed + $2))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
