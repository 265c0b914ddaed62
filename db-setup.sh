#!/usr/bin/env bash
# Starts MariaDB if it is not running, then (re)creates database ${1:-lorroria} with user lorroria/lorroria on
# 127.0.0.1 and loads 001_comrendarialorroriadao/schema.sql into it.
set -euo pipefail
db=${1:-lorroria}
cd "$(dirname "$0")"
if ! mysqladmin ping >/dev/null 2>&1; then
  service mariadb start >/dev/null 2>&1 || (mysqld_safe >/dev/null 2>&1 &)
  for i in $(seq 30); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -uroot <<SQL
DROP DATABASE IF EXISTS \`$db\`;
CREATE DATABASE \`$db\` CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'lorroria'@'127.0.0.1' IDENTIFIED BY 'lorroria';
CREATE USER IF NOT EXISTS 'lorroria'@'localhost' IDENTIFIED BY 'lorroria';
GRANT ALL ON \`$db\`.* TO 'lorroria'@'127.0.0.1';
GRANT ALL ON \`$db\`.* TO 'lorroria'@'localhost';
SQL
mysql -uroot "$db" < 001_comrendarialorroriadao/schema.sql
