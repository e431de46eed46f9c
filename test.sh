#!/usr/bin/env bash
# Builds everything and runs all tests under Mono, on a display ($DISPLAY, or xvfb-run).
# The tests start the stand-ins from stubs/ themselves, on the ports the program's settings name.
set -eu
cd "$(dirname "$0")"
for port in 11433 18080; do
  if (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    echo "port $port is in use: stop the stand-ins that start.sh left running first" >&2
    exit 1
  fi
done
dotnet build LordeVel.slnx -nologo -v q
export MONO_IOMAP=all
# The runner goes beside the tests, so that, as for the program, Baglanti.txt and Logs\ are beside the running exe.
bin=tests/LordeVel.Tests/bin/Debug/net48
cp "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.* "$bin"/
out=$(mktemp)
display=()
[ -n "${DISPLAY:-}" ] || display=(xvfb-run -a)
set +e
"${display[@]}" mono "$bin/xunit.console.exe" "$bin/LordeVel.Tests.dll" -noappdomain | tee "$out"
rc=${PIPESTATUS[0]}
set -e
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$out" |
  while read -r total errors failed skipped; do echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; done
rm -f "$out"
exit "$rc"
