#!/usr/bin/env bash
# Builds everything and runs every test: loads the database afresh first.
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
./scripts/setup-db.sh
dotnet build CodeStash.slnx
dotnet test CodeStash.slnx --no-build
