#!/usr/bin/env bash
# 足りないパッケージを入れ、ビルドしてすべてのテストを実行する。
set -euo pipefail
cd "$(dirname "$0")/.."

need=""
for p in mono-devel xvfb libgdiplus; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $need
fi

dotnet build tests/mm50simple.Tests.csproj -o out/tests
packages=$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: *//')

export MONO_IOMAP=all
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  out/tests/mm50simple.Tests.dll -xml out/tests/result.xml
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("out/tests/result.xml").getroot().find("assembly")
print(f"{a.get('passed')} passed, {a.get('failed')} failed, {a.get('skipped')} skipped")
PY
