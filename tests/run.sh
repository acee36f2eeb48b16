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
dotnet build stubs/sqlserver/sqlserver.csproj -o out/sqlserver
packages=$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: *//')
# ランナーをテストの隣に置く（Application.StartupPath がテストのフォルダになるように）
cp "$packages"/xunit.runner.console/2.9.3/tools/net48/* out/tests/

# SQL Server の代替スタブを新しいデータベースファイルで起動し、共通スキーマを流す
rm -f out/test.db
dotnet out/sqlserver/sqlserver.dll out/test.db "${SQLSERVER_PORT:-14330}" sql/schema.sql > out/sqlserver.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
  grep -q '^ready' out/sqlserver.log && break
  kill -0 $server 2>/dev/null || { cat out/sqlserver.log; exit 1; }
  sleep 0.2
done

export MONO_IOMAP=all
status=0
xvfb-run -a mono out/tests/xunit.console.exe \
  out/tests/mm50simple.Tests.dll -xml out/tests/result.xml || status=$?
python3 - <<'PY'
import xml.etree.ElementTree as ET
a = ET.parse("out/tests/result.xml").getroot().find("assembly")
print(f"{a.get('passed')} passed, {a.get('failed')} failed, {a.get('skipped')} skipped")
PY
exit $status
