#!/usr/bin/env bash
# Starts one of the programs under Mono: ./start.sh TalviNor|NorleRel [-minimized]
# Uses the user's display, or a new Xvfb display when there is none. The stand-ins in stubs/bin
# come first on PATH.
set -euo pipefail
cd "$(dirname "$0")"
app="$1"; shift
case "$app" in
  TalviNor) dir=001_TalviNor ;;
  NorleRel) dir=002_NorleRel ;;
  *) echo "usage: $0 TalviNor|NorleRel [-minimized]" >&2; exit 2 ;;
esac

exe="$dir/bin/Debug/net48/$app.exe"
[ -f "$exe" ] || dotnet build "$dir/$app.csproj" -nologo -v q

export MONO_IOMAP=all
export PATH="$PWD/stubs/bin:$PWD/stubs/mysqlagent:$PATH"
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a -s "-screen 0 1024x768x24" mono "$exe" "$@"
fi
exec mono "$exe" "$@"
