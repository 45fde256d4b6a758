#!/usr/bin/env bash
# Builds the five projects, starts the whole program on data of its own (nginx on 127.0.0.1:18080,
# or on TEST_PORT when set, MariaDB, mail and FastCGI on the next ports), runs every test under
# Mono, then stops it all.
set -eu
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
dotnet build WebService.slnx -nologo -v q
data=$root/.run/test
port=${TEST_PORT:-18080}
scripts/services.sh stop "$data"
rm -rf "$data"
mkdir -p "$data/site"
cp -r WebService/WebService.asmx WebService/bin "$data/site/"
sed "s/Port=8081;/Port=$((port + 1));/" WebService/Web.config > "$data/site/Web.config"
mkdir -p "$data/errorlog"
cp -r ErrorLog/example/Log.ashx ErrorLog/example/bin "$data/errorlog/"
trap 'scripts/services.sh stop "$data"' EXIT
scripts/services.sh start "$data" "$data/site" "$port" "$data/errorlog"
export WEBSERVICE_URL=http://127.0.0.1:$port/ MAILDIR=$data/mail/new ERRORLOG_DIR=$data/errorlog MONO_IOMAP=all
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll
