#!/usr/bin/env bash
# Installs the Debian packages that the build, the tests and the programs need (run as root).
set -euo pipefail
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends \
  mono-complete mono-fastcgi-server4 nginx-light mariadb-server xvfb xauth openbox libgdiplus \
  libmono-system-web-mvc3.0-cil libmono-system-web-razor2.0-cil libmono-system-web-webpages2.0-cil \
  ghostscript wkhtmltopdf fonts-dejavu-core dovecot-imapd openssl curl procps
