#!/usr/bin/env bash
# Builds every project of Enterprise.sln and runs the xunit tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"

# Mono runs the programs and the tests; python3 runs the stand-ins in stubs/; libgdiplus is GDI+ (System.Drawing) under Mono.
MISSING=""
command -v mono >/dev/null 2>&1 || MISSING="$MISSING mono-complete"
command -v python3 >/dev/null 2>&1 || MISSING="$MISSING python3"
# The mail stand-ins (stubs/mail): Debian's python3-aiosmtpd, openssl for their certificates, ip for unshare -n.
/usr/bin/python3 -c "import aiosmtpd" >/dev/null 2>&1 || MISSING="$MISSING python3-aiosmtpd"
command -v openssl >/dev/null 2>&1 || MISSING="$MISSING openssl"
command -v ip >/dev/null 2>&1 || MISSING="$MISSING iproute2"
# GDI+ under Mono (update.Lib's CSS sprites).
[ -e /usr/lib/libgdiplus.so.0 ] || MISSING="$MISSING libgdiplus"
if [ -n "$MISSING" ]; then
    echo "Installing$MISSING..."
    SUDO=""; [ "$(id -u)" -ne 0 ] && SUDO="sudo"
    $SUDO apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq $MISSING >/dev/null
fi

dotnet build Enterprise.sln -c Debug -nologo -v q

RUNNER="$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net48*' | head -n 1)"
mono "$RUNNER" tests/Enterprise.Tests/bin/Debug/net48/Enterprise.Tests.dll -noshadow -parallel none
