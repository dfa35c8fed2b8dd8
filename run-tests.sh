#!/usr/bin/env bash
# Installs what is missing (Debian packages, NuGet restore), builds everything and runs all tests.
# Prints "N passed, N failed" at the end; exits non-zero when a test or the build fails.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all AVALONIA_TELEMETRY_OPTOUT=1 DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
packages="mono-runtime mono-devel libmono-system-windows-forms4.0-cil libmono-system-web-extensions4.0-cil
  libmono-system-drawing4.0-cil libgdiplus libsqlite3-0 xvfb xauth x11-apps imagemagick fonts-dejavu-core
  fonts-wqy-microhei python3 gcc libc6-dev"
missing=$(for p in $packages; do dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "ok installed" || echo "$p"; done)
if [ -n "$missing" ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
fi

dotnet build VellaTro/tests/VellaTro.Tests -nologo -v q
dotnet build VellaTroAndroid/example -nologo -v q
rm -rf results
mkdir -p results
out=VellaTro/tests/VellaTro.Tests/bin/Debug/net48
status=0
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$(cat $out/xunit-console.path)" $out/VellaTro.Tests.dll \
  -noshadow -parallel none -xml results/desktop.xml || status=$?
dotnet test VellaTroAndroid/tests/VellaTroAndroid.Tests -nologo --logger "trx;LogFileName=android.trx" \
  --results-directory results || status=$?

python3 - results/*.xml results/*.trx <<'PY' | tee results/summary.txt
import sys, xml.etree.ElementTree as ET
passed = failed = 0
for f in sys.argv[1:]:
    for e in ET.parse(f).getroot().iter():
        if e.tag == "assembly" or e.tag.endswith("}Counters"):
            passed += int(e.get("passed", 0)); failed += int(e.get("failed", 0)) + int(e.get("errors", 0))
print(f"{passed} passed, {failed} failed")
PY
[ $status -eq 0 ] || echo "a build or test step failed (exit $status)" >&2
exit $status
