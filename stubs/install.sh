#!/usr/bin/env bash
# Installs what the product needs on Debian (Mono, Xvfb and the local servers) and runs the
# set-up scripts of the stand-ins in stubs/. Safe to run again.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-complete xvfb"
if ! dpkg -s $packages >/dev/null 2>&1; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi
