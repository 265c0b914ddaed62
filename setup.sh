#!/usr/bin/env bash
# Installs the Debian packages that the build, the tests and the programs need (run as root).
set -euo pipefail
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends \
  mono-complete mariadb-server xvfb xauth openbox xdotool imagemagick libgdiplus
