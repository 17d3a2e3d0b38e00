#!/usr/bin/env bash
# Installs what is missing, builds, then runs the tests (./build.sh test) or starts the program (./build.sh run).
set -euo pipefail
cd "$(dirname "$0")"
runtime=$PWD/.mono32
if [ ! -x "$runtime/usr/bin/mono-sgen" ] || [ ! -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ]; then
	arch=$([ "$(dpkg --print-architecture)" = amd64 ] && echo i386 || echo armhf)
	dpkg --add-architecture "$arch"
	apt-get update -q
	apt-get install -y -q mono-devel libmono-sqlite4.0-cil "libc6:$arch" "libgcc-s1:$arch" "libgssapi-krb5-2:$arch" "zlib1g:$arch" "libsqlite3-0:$arch"
	rm -rf "$runtime" && mkdir -p "$runtime/debs"
	(cd "$runtime/debs" && apt-get download "mono-runtime-sgen:$arch" "mono-runtime-common:$arch")
	for deb in "$runtime"/debs/*.deb; do dpkg -x "$deb" "$runtime"; done
	sed "s|\$mono_libdir|$runtime/usr/lib|g" /etc/mono/config > "$runtime/config"
fi
export MONO_CONFIG=$runtime/config REPORTVIEW_MONO=$runtime/usr/bin/mono-sgen
if ! "$REPORTVIEW_MONO" --version > /dev/null 2>&1; then
	command -v qemu-arm > /dev/null || apt-get install -y -q qemu-user
	REPORTVIEW_MONO="qemu-arm -L / $REPORTVIEW_MONO"
fi
dotnet build tests -nologo -v q
if [ "${1:-test}" = run ]; then
	cd bin/Debug/net48 && exec $REPORTVIEW_MONO ReportView.exe
fi
$REPORTVIEW_MONO "$(dotnet nuget locals global-packages -l | cut -d' ' -f2)"xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Debug/net48/ReportView.Tests.dll -parallel none < /dev/null
