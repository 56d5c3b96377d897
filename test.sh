#!/usr/bin/env bash
# Builds every project of Enterprise.sln and runs the xunit tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null 2>&1; then
    echo "Installing Mono (mono-complete)..."
    SUDO=""; [ "$(id -u)" -ne 0 ] && SUDO="sudo"
    $SUDO apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq mono-complete >/dev/null
fi

dotnet build Enterprise.sln -c Debug -nologo -v q

RUNNER="$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net48*' | head -n 1)"
mono "$RUNNER" tests/Enterprise.Tests/bin/Debug/net48/Enterprise.Tests.dll -noshadow -parallel none
