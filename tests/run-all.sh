#!/usr/bin/env bash
# The product's test command: installs what is missing, sets up and starts the local servers and
# stand-ins (stubs/), builds everything and runs every test under Xvfb with Mono.
set -euo pipefail
cd "$(dirname "$0")/.."

bash stubs/install.sh
dotnet build Product.sln -nologo -v q

export MONO_IOMAP=all
export PATH="$PWD/stubs/bin:$PATH"
runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)/xunit.console.exe

status=0
summary=$(mktemp)
for part in Utils Container TalviNor NorleRel; do
  dll="tests/$part.Tests/bin/Debug/net48/$part.Tests.dll"
  xvfb-run -a mono "$runner" "$dll" -noshadow -parallel none 2>&1 | tee -a "$summary" || status=1
done

# One closing line for the whole run.
awk -F'[:,]' '/Total: [0-9]+, Errors/ { t += $2; e += $4; f += $6; s += $8 }
  END { printf "Tests: %d passed, %d failed, %d skipped\n", t - e - f - s, e + f, s }' "$summary"
grep -qE 'Total: [0-9]+, Errors: 0, Failed: 0' "$summary" || status=1
rm -f "$summary"
exit $status
