#!/usr/bin/env bash
# Builds everything and runs all tests: (re)creates the test databases from the schema (starting MariaDB if needed),
# then runs `dotnet test` inside Xvfb with a window manager, since the desktop tools' tests open windows.
set -euo pipefail
cd "$(dirname "$0")"
for db in lorroria_tools; do ./db-setup.sh "$db"; done
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1024x768x24" bash -c 'openbox >/dev/null 2>&1 & dotnet test Lorroria.slnx'
