#!/usr/bin/env bash
# Starts the web app (007): MariaDB with database ${1:-lorroria} (created from the schema if missing), the build,
# the SMTP stand-in on 127.0.0.1:25, fastcgi-mono-server4 on 127.0.0.1:9000 and nginx on 127.0.0.1:8080.
# ./start-web.sh stop   stops the server processes.
set -euo pipefail
cd "$(dirname "$0")"
run=/tmp/lorroria-web
# Stops the servers that an earlier run started, by the pids it recorded.
for f in nginx fastcgi smtp; do
  pid=$(cat $run/$f.pid 2>/dev/null) || continue
  kill "$pid" 2>/dev/null && while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
  rm -f $run/$f.pid
done
[ "${1:-}" = stop ] && exit 0
db=${1:-lorroria}
mkdir -p $run /var/lib/lorroria/images /var/lib/lorroria/mail
if ! mysql -uroot -e "use \`$db\`" 2>/dev/null; then ./db-setup.sh "$db"; fi
dotnet build -v q -nologo 007_LorroRiaPermissions/LorroRiaPermissions.csproj
dotnet build -v q -nologo stubs/SmtpSink/SmtpSink.csproj
web=$PWD/007_LorroRiaPermissions/src
sed -i "s/Database=[^;]*;/Database=$db;/" $web/bin/hibernate.cfg.xml
mkdir -p $web/App_Data $web/files/tempDownload
export MONO_IOMAP=all
nohup mono stubs/SmtpSink/bin/Debug/net48/SmtpSink.exe 25 /var/lib/lorroria/mail > $run/smtp.log 2>&1 &
echo $! > $run/smtp.pid
nohup fastcgi-mono-server4 /applications=/:$web /socket=tcp:127.0.0.1:9000 /printlog=true > $run/fastcgi.log 2>&1 &
echo $! > $run/fastcgi.pid
nginx -p $run/ -c "$PWD/007_LorroRiaPermissions/nginx.conf"
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/Login.aspx && break; sleep 1; done
echo "Lorroria is running at http://127.0.0.1:8080/ (sign in as admin / admin); mails are written to /var/lib/lorroria/mail"
