#!/usr/bin/env bash
# Builds the whole solution, starts the back end (start.sh) and runs every test under Mono.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Backend.slnx
trap './start.sh stop' EXIT
# every run starts from a new database stand-in, loaded from stubs/oracle
./start.sh stop
rm -rf "${RUN:-run}/mariadb"
./start.sh
xvfb-run -a dotnet test Backend.slnx --no-build
