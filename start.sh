#!/usr/bin/env bash
# Builds LordeVel, starts the SQL Server and web service stand-ins from stubs/ (unless they are
# already running) and then the program on the display ($DISPLAY, or a new Xvfb at :99).
# The stand-ins keep their data in run/: station.db (the station's database) and service.xml
# (what the central service received); their output goes to run/*.log.
set -eu
cd "$(dirname "$0")"
dotnet build LordeVel.slnx -nologo -v q >/dev/null
out=src/bin/Debug/net48
mkdir -p run
started=()
up() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
wait_up() { for _ in $(seq 100); do up "$1" && return 0; sleep 0.2; done; echo "port $1 did not open" >&2; exit 1; }
if ! up 11433; then
  mono stubs/SqlServer/bin/Debug/net48/SqlServerStub.exe 11433 run/station.db src/Veritabani.sql stubs/station.sql >>run/sqlserver.log 2>&1 &
  started+=($!)
  wait_up 11433
fi
if ! up 18080; then
  mono stubs/WebService/bin/Debug/net48/WebServiceStub.exe 18080 run/service.xml >>run/service.log 2>&1 &
  started+=($!)
  wait_up 18080
fi
if [ -z "${DISPLAY:-}" ]; then
  export DISPLAY=:99
  if [ ! -e /tmp/.X11-unix/X99 ]; then
    Xvfb :99 -screen 0 1024x768x24 >/dev/null 2>&1 &
    started+=($!)
    sleep 1
  fi
fi
trap '[ ${#started[@]} -eq 0 ] || kill "${started[@]}" 2>/dev/null || true' EXIT
# Runs under the build's copy of the Mono runtime named LordeVel, which Program.Main's
# single-instance guard counts.
MONO_IOMAP=all "$out/LordeVel" "$out/LordeVel.exe"
