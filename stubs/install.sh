#!/usr/bin/env bash
# Installs what the product needs on Debian (Mono, Xvfb, the local servers and the tools of the
# set-up scripts) and sets up and starts the stand-ins and servers in stubs/. Safe to run again.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-complete xvfb fontconfig fonts-wine curl openssl sqlite3 libsqlite3-0 python3-aiosmtpd"
if ! dpkg -s $packages >/dev/null 2>&1; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

# The forms are laid out for Tahoma 8.25; Wine's metric-compatible Tahoma keeps Mono's font
# scaling at 1 (with its default substitute the forms grow past their windows).
if ! fc-list | grep -q "Tahoma"; then
  mkdir -p /usr/local/share/fonts/wine
  ln -sf /usr/share/wine/fonts/tahoma.ttf /usr/share/wine/fonts/tahomabd.ttf /usr/local/share/fonts/wine/
  fc-cache -f >/dev/null
fi

bash VendorServer/setup.sh start
bash mail/setup.sh start
bash evernote/setup.sh install
bash wordpress-host/setup.sh
