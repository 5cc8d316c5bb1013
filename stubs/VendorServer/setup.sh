#!/usr/bin/env bash
# Setup for the stand-in of the vendor's servers (vendor_server.py): www.vendor.example (deploy
# area with the version folders) and stat.example (WordPress XML-RPC endpoint), both on 127.0.0.1:443.
#
#   setup.sh [start]                  map both names in /etc/hosts, make a local CA and a server
#                                     certificate, make Mono trust the CA, (re)start the server
#   setup.sh stop                     stop the server
#   setup.sh publish VERSION [DIR]    serve version folder VERSION (a copy of DIR's files)
#   setup.sh unpublish VERSION        stop serving it
#   setup.sh install APP [DIR]        install the built program APP (TalviNor or NorleRel) the way its
#                                     installer would: its build output copied to DIR/<version>
#                                     (default DIR: $VENDOR_STATE/installed/APP), launcher.config in
#                                     DIR, and the uninstall entry
#                                     HKCU\Software\Microsoft\Windows\CurrentVersion\Uninstall\<AppId>_is1
#                                     in Mono's registry (DisplayName "APP version <version>")
#
# State (CA, certificates, served folders, received uploads and posts, log, pid) lives in
# $VENDOR_STATE (default ~/.vendor-stand-in): deploy/ is served, received/ holds what came in.
set -euo pipefail
HERE="$(cd "$(dirname "$0")" && pwd)"
STATE="${VENDOR_STATE:-$HOME/.vendor-stand-in}"
HOSTS="www.vendor.example stat.example"
mkdir -p "$STATE/deploy" "$STATE/received/uploads" "$STATE/received/posts"

# Debian packages used here (mono-complete brings cert-sync and csharp).
for tool in python3:python3 openssl:openssl curl:curl update-ca-certificates:ca-certificates cert-sync:mono-complete csharp:mono-complete; do
    command -v "${tool%%:*}" >/dev/null || missing="${missing:-} ${tool#*:}"
done
if [ -n "${missing:-}" ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi

stop() {
    if [ -f "$STATE/server.pid" ]; then
        kill "$(cat "$STATE/server.pid")" 2>/dev/null || true
        rm -f "$STATE/server.pid"
    fi
}

certificates() {
    cd "$STATE"
    if [ ! -f ca.crt ]; then
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Vendor stand-in local CA" \
            -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
            -keyout ca.key -out ca.crt 2>/dev/null
        rm -f server.crt
    fi
    if [ ! -f server.crt ]; then
        openssl req -newkey rsa:2048 -nodes -subj "/CN=www.vendor.example" -keyout server.key -out server.csr 2>/dev/null
        printf 'subjectAltName=DNS:www.vendor.example,DNS:stat.example\nbasicConstraints=CA:FALSE\nextendedKeyUsage=serverAuth\n' > server.ext
        openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 3650 \
            -extfile server.ext -out server.crt 2>/dev/null
    fi
    # Mono's own certificate store: for this user, and system-wide when run as root.
    cert-sync --quiet --user ca.crt
    if [ "$(id -u)" = 0 ]; then
        cp ca.crt /usr/local/share/ca-certificates/vendor-stand-in.crt
        update-ca-certificates >/dev/null 2>&1 || true
        cert-sync --quiet /etc/ssl/certs/ca-certificates.crt || true
    fi
}

hosts() {
    for h in $HOSTS; do
        grep -qE "^127\.0\.0\.1[[:space:]]+$h\$" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts
    done
}

start() {
    hosts
    certificates
    stop
    nohup python3 "$HERE/vendor_server.py" --deploy "$STATE/deploy" --data "$STATE/received" \
        --cert "$STATE/server.crt" --key "$STATE/server.key" --port "${VENDOR_PORT:-443}" \
        >> "$STATE/server.log" 2>&1 &
    echo $! > "$STATE/server.pid"
    for _ in $(seq 50); do
        if curl -sf --cacert "$STATE/ca.crt" -o /dev/null https://www.vendor.example/deploy/app/; then
            echo "vendor stand-in running (pid $(cat "$STATE/server.pid")), state in $STATE"
            return 0
        fi
        sleep 0.2
    done
    echo "vendor stand-in did not start, see $STATE/server.log" >&2
    exit 1
}

case "${1:-start}" in
    start) start ;;
    stop) stop ;;
    publish)
        rm -rf "$STATE/deploy/$2"
        mkdir -p "$STATE/deploy/$2"
        if [ -n "${3:-}" ]; then cp -r "$3"/. "$STATE/deploy/$2/"; fi ;;
    unpublish) rm -rf "$STATE/deploy/$2" ;;
    install)
        app="$2"; repo="$HERE/../.."
        project="$(ls -d "$repo"/*_"$app")"
        app_id="$(grep -oP 'string GUID = "\K[^"]+' "$project/src/Program.cs")"
        version="$(grep -oP '<Version>\K[^<]+' "$repo/Directory.Build.props")"
        dir="${3:-$STATE/installed/$app}"
        rm -rf "$dir/$version"
        mkdir -p "$dir"
        cp -r "$project/bin/Debug/net48" "$dir/$version"
        printf '<?xml version="1.0"?>\n<LauncherConfig xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">\n  <AppFolderName>%s</AppFolderName>\n</LauncherConfig>\n' \
            "$version" > "$dir/launcher.config"
        # Tried up to three times: Mono's csharp now and then crashes on its way out.
        for try in 1 2 3; do
            csharp -e "var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@\"Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\${app_id}_is1\");
            k.SetValue(\"DisplayName\", \"${app} version ${version}\"); k.SetValue(\"DisplayVersion\", \"${version}\"); k.Close();" && break
            [ "$try" = 3 ] && exit 1
        done
        echo "installed: cd $dir/$version && MONO_IOMAP=all mono $app.exe" ;;
    *) sed -n '2,18p' "$0"; exit 2 ;;
esac
