#!/usr/bin/env bash
# Configures and starts a dovecot IMAP server for the e-mail import tests (tests/Imap.Tests): IMAPS on 127.0.0.1:993
# with a self-signed certificate made here (and added to Mono's trust store, as the import accepts only valid
# certificates), one passwd-file account lorroria-inbox@localhost / lorroria, mail in /var/mail/lorroria.
# Needs `apt-get install -y dovecot-imapd`. Safe to run again: it only (re)starts the server with this config.
set -euo pipefail
conf=/etc/dovecot/lorroria-imap.conf
priv=/etc/dovecot/private
rundir=/run/dovecot-lorroria

id vmail >/dev/null 2>&1 || useradd --system --user-group --home-dir /var/mail/lorroria --shell /usr/sbin/nologin vmail
install -d -o vmail -g vmail -m 700 /var/mail/lorroria
install -d -m 700 "$priv"

if [ ! -s "$priv/lorroria-imap.crt" ] || [ ! -s "$priv/lorroria-imap.key" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=127.0.0.1" \
    -addext "subjectAltName=IP:127.0.0.1" \
    -keyout "$priv/lorroria-imap.key" -out "$priv/lorroria-imap.crt" 2>/dev/null
  chmod 600 "$priv/lorroria-imap.key"
fi
# Trust the certificate in Mono's machine store (adds it; does nothing when it is there already). The name is
# an IP-only subjectAltName plus the CN: Mono checks a host given as an IP against the CN, not against IP entries.
cert-sync --quiet "$priv/lorroria-imap.crt"

echo 'lorroria-inbox@localhost:{PLAIN}lorroria::::::' > /etc/dovecot/lorroria-imap.passwd
chmod 640 /etc/dovecot/lorroria-imap.passwd
chgrp dovecot /etc/dovecot/lorroria-imap.passwd

cat > "$conf" <<EOF
base_dir = $rundir
protocols = imap
listen = 127.0.0.1
ssl = required
ssl_cert = <$priv/lorroria-imap.crt
ssl_key = <$priv/lorroria-imap.key
disable_plaintext_auth = yes
auth_mechanisms = plain login
first_valid_uid = $(id -u vmail)
mail_location = maildir:/var/mail/lorroria/%u/Maildir
log_path = /var/log/dovecot-lorroria.log
passdb {
  driver = passwd-file
  args = scheme=PLAIN /etc/dovecot/lorroria-imap.passwd
}
userdb {
  driver = static
  args = uid=vmail gid=vmail home=/var/mail/lorroria/%u
}
service imap-login {
  inet_listener imap {
    port = 0
  }
  inet_listener imaps {
    address = 127.0.0.1
    port = 993
  }
}
EOF

# No systemd here: run the master directly, reloading it if it is already up. Debian's own instance (started by the
# package install where services may start) holds port 993 on all addresses, so it is stopped first.
if [ -f /run/dovecot/master.pid ] && kill -0 "$(cat /run/dovecot/master.pid)" 2>/dev/null; then
  dovecot stop
fi
if [ -f "$rundir/master.pid" ] && kill -0 "$(cat "$rundir/master.pid")" 2>/dev/null; then
  dovecot -c "$conf" reload
else
  dovecot -c "$conf"
fi
for i in $(seq 20); do
  (exec 3<>/dev/tcp/127.0.0.1/993) 2>/dev/null && break
  sleep 0.5
done
echo "dovecot IMAPS on 127.0.0.1:993 (lorroria-inbox@localhost)"
