#!/usr/bin/env bash
# Local mail server for EmailSender: Debian's aiosmtpd (run by mail_server.py) on 127.0.0.1:25 with STARTTLS, under the
# name the code sends to (mail.tornevex.example, mapped to 127.0.0.1 in /etc/hosts), with a
# certificate that Mono is made to trust. Received mails land in the maildir $MAIL_STATE/maildir
# (default ~/.mail-stand-in).   setup.sh [start|stop]
set -euo pipefail
HERE="$(cd "$(dirname "$0")" && pwd)"
STATE="${MAIL_STATE:-$HOME/.mail-stand-in}"
HOST=mail.tornevex.example
mkdir -p "$STATE/maildir/tmp" "$STATE/maildir/new" "$STATE/maildir/cur"

stop() {
    if [ -f "$STATE/server.pid" ]; then
        kill "$(cat "$STATE/server.pid")" 2>/dev/null || true
        rm -f "$STATE/server.pid"
    fi
}

start() {
    grep -qE "^127\.0\.0\.1[[:space:]]+$HOST\$" /etc/hosts || echo "127.0.0.1 $HOST" >> /etc/hosts
    cd "$STATE"
    if [ ! -f mail.crt ]; then
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=$HOST" \
            -addext "subjectAltName=DNS:$HOST" -addext "basicConstraints=critical,CA:TRUE" \
            -keyout mail.key -out mail.crt 2>/dev/null
    fi
    cert-sync --quiet --user mail.crt
    stop
    nohup /usr/bin/python3 "$HERE/mail_server.py" --cert mail.crt --key mail.key \
        --maildir "$STATE/maildir" >> server.log 2>&1 &
    echo $! > server.pid
    for _ in $(seq 50); do
        if (exec 3<>/dev/tcp/127.0.0.1/25) 2>/dev/null; then echo "mail server running, maildir $STATE/maildir"; return 0; fi
        sleep 0.2
    done
    echo "mail server did not start, see $STATE/server.log" >&2
    exit 1
}

case "${1:-start}" in
    start) start ;;
    stop) stop ;;
esac
