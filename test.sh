#!/usr/bin/env bash
# Builds the whole solution and runs every test under Mono.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet test Backend.slnx
