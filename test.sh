#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono with the net48 xunit console
# runner. The exit code is the tests' outcome; the last line reads "N passed, N failed".
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build tests/PrireviaMobile.Tests.csproj -nologo -v q -clp:NoSummary -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
out=tests/bin/Debug/net48
run=(mono "$out/runner/xunit.console.exe" "$out/PrireviaMobile.Tests.dll" -noshadow -parallel none -xml "$out/results.xml")
if [ -z "${DISPLAY:-}" ] && command -v xvfb-run >/dev/null; then run=(xvfb-run -a "${run[@]}"); fi
"${run[@]}" "$@"
rc=$?
if [ -f "$out/results.xml" ]; then
    passed=$(grep -o 'passed="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
    failed=$(grep -o 'failed="[0-9]*"' "$out/results.xml" | head -1 | tr -dc 0-9)
else
    passed=0; failed=1; [ $rc -eq 0 ] && rc=1
fi
echo "${passed:-0} passed, ${failed:-0} failed"
exit $rc
