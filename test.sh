#!/bin/bash
# Builds everything, creates the database stand-in from scratch, starts the route stand-in, and runs the tests.
set -e
cd "$(dirname "$0")"
dotnet build -v q -nologo
db/create-db.sh
mono stubs/RouteService/bin/Debug/net48/RouteService.exe 55480 >/tmp/norvetor-route.log 2>&1 &
ROUTE=$!
trap 'kill $ROUTE 2>/dev/null || true' EXIT
for i in $(seq 50); do (echo >/dev/tcp/127.0.0.1/55480) 2>/dev/null && break; sleep 0.2; done
dotnet test --no-build -nologo "$@"
