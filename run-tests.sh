#!/usr/bin/env bash
# Builds everything and runs all tests: (re)creates the test databases from the schema (starting MariaDB if needed),
# starts dovecot (IMAPS on 127.0.0.1:993) and the web app on database lorroria_web, then runs `dotnet test` inside Xvfb
# with a window manager, since the desktop tools' tests open windows.
set -euo pipefail
cd "$(dirname "$0")"
for db in lorroria_tools lorroria_core lorroria_imap lorroria_web; do ./db-setup.sh "$db"; done
./imap-setup.sh
./start-web.sh lorroria_web
trap './start-web.sh stop' EXIT
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1024x768x24" bash -c 'openbox >/dev/null 2>&1 & dotnet test Lorroria.slnx'
