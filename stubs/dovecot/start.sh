#!/usr/bin/env bash
# Starts the local IMAP server (Debian's Dovecot) on 127.0.0.1: plain IMAP on 10143, IMAPS on 10993.
# Accounts test1@localhost, test2@localhost, test3@localhost (any name works), password "secret", Maildir under DIR/mail.
# Usage: start.sh [--reset] [--stop] [DIR]   (DIR defaults to /tmp/mbx-dovecot; --reset empties the accounts,
# --stop only stops the instance started for DIR). Run as root; a rerun restarts the server.
set -euo pipefail
export PATH=$PATH:/usr/sbin:/sbin
dir=/tmp/mbx-dovecot reset=0 stop=0
for a in "$@"; do
  case "$a" in
    --reset) reset=1 ;;
    --stop) stop=1 ;;
    *) dir=$a ;;
  esac
done
mkdir -p "$dir"
dir=$(cd "$dir" && pwd)
conf=$dir/dovecot.conf

if ! command -v dovecot >/dev/null; then
  # Keep the package's own service from starting during the install (no init system here).
  rcd=/usr/sbin/policy-rc.d own_rcd=0
  if [ ! -e $rcd ]; then printf '#!/bin/sh\nexit 101\n' > $rcd; chmod +x $rcd; own_rcd=1; fi
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq dovecot-imapd > /dev/null
  [ $own_rcd = 1 ] && rm -f $rcd
fi

# Stop the instance this folder's config started before.
if [ -f "$dir/run/master.pid" ] && kill -0 "$(cat "$dir/run/master.pid")" 2> /dev/null; then
  pid=$(cat "$dir/run/master.pid")
  dovecot -c "$conf" stop 2> /dev/null || kill "$pid"
  for _ in $(seq 50); do kill -0 "$pid" 2> /dev/null || break; sleep 0.1; done
fi
[ $stop = 1 ] && exit 0

[ $reset = 1 ] && rm -rf "$dir/mail"
mkdir -p "$dir/mail" "$dir/state"
chown mail:mail "$dir/mail"
chmod 755 "$dir"

if [ ! -f "$dir/cert.pem" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
    -addext subjectAltName=DNS:localhost,IP:127.0.0.1 \
    -keyout "$dir/key.pem" -out "$dir/cert.pem" 2> /dev/null
fi

mail_uid=$(id -u mail) mail_gid=$(id -g mail)
cat > "$conf" << EOF
protocols = imap
listen = 127.0.0.1
base_dir = $dir/run
state_dir = $dir/state
log_path = $dir/dovecot.log
ssl = yes
ssl_cert = <$dir/cert.pem
ssl_key = <$dir/key.pem
ssl_dh = </usr/share/dovecot/dh.pem
disable_plaintext_auth = no
auth_mechanisms = plain login
# Test accounts on loopback: refuse a wrong password at once (no failure delay, no per-IP penalty).
auth_failure_delay = 0
login_trusted_networks = 127.0.0.0/8
first_valid_uid = $mail_uid
first_valid_gid = $mail_gid
mail_location = maildir:~/Maildir:LAYOUT=fs
namespace inbox {
  inbox = yes
  separator = /
}
# Every account (test1@localhost, test2@localhost, or any other name) has the password "secret".
passdb {
  driver = static
  args = password=secret
}
userdb {
  driver = static
  args = uid=mail gid=mail home=$dir/mail/%u
}
service imap-login {
  inet_listener imap {
    address = 127.0.0.1
    port = 10143
  }
  inet_listener imaps {
    address = 127.0.0.1
    port = 10993
    ssl = yes
  }
}
EOF

dovecot -c "$conf"
for _ in $(seq 50); do
  (exec 3<> /dev/tcp/127.0.0.1/10143) 2> /dev/null && exit 0
  sleep 0.1
done
echo "dovecot did not come up; see $dir/dovecot.log" >&2
exit 1
