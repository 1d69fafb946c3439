#!/usr/bin/env bash
# Builds everything and runs every test: loads the database afresh and starts the web site first,
# and stops the site at the end.
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
# The options page's tests make Windows Forms controls, which need an X display.
if [ -z "$DISPLAY" ]; then
    export DISPLAY=:99
    pgrep -x Xvfb >/dev/null || { Xvfb :99 -screen 0 800x600x24 >/dev/null 2>&1 & sleep 1; }
fi
./scripts/setup-db.sh
dotnet build CodeStash.slnx
trap './scripts/site.sh stop' EXIT
./scripts/site.sh start
dotnet test CodeStash.slnx --no-build
