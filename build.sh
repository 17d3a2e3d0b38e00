#!/usr/bin/env bash
# Installs what is missing, builds, then runs the tests (./build.sh test) or the program (./build.sh run).
set -euo pipefail
cd "$(dirname "$0")"
mono=$PWD/.mono32
if [ ! -x "$mono/usr/bin/mono-sgen" ]; then
	a=$([ "$(dpkg --print-architecture)" = amd64 ] && echo i386 || echo armhf)
	dpkg --add-architecture $a
	apt-get update -q
	apt-get install -yq mono-devel libmono-sqlite4.0-cil libc6:$a libgcc-s1:$a libgssapi-krb5-2:$a zlib1g:$a libsqlite3-0:$a
	mkdir -p "$mono" && (cd "$mono" && apt-get download mono-runtime-sgen:$a mono-runtime-common:$a && for d in *.deb; do dpkg -x "$d" .; done)
	sed "s|\$mono_libdir|$mono/usr/lib|g" /etc/mono/config > "$mono/config"
fi
export MONO_CONFIG=$mono/config REPORTVIEW_MONO=$mono/usr/bin/mono-sgen
if ! $REPORTVIEW_MONO --version > /dev/null 2>&1; then
	command -v qemu-arm > /dev/null || apt-get install -yq qemu-user
	REPORTVIEW_MONO="qemu-arm -L / $REPORTVIEW_MONO"
fi
dotnet build tests -nologo -v q
if [ "${1:-test}" = run ]; then
	cd bin/Debug/net48 && exec $REPORTVIEW_MONO ReportView.exe
fi
$REPORTVIEW_MONO ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Debug/net48/ReportView.Tests.dll -parallel none < /dev/null
