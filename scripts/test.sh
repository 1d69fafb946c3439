#!/usr/bin/env bash
# Builds everything and runs every test: loads the database afresh and starts the web site first,
# and stops the site at the end.
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
./scripts/setup-db.sh
dotnet build CodeStash.slnx
trap './scripts/site.sh stop' EXIT
./scripts/site.sh start
dotnet test CodeStash.slnx --no-build
