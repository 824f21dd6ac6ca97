#!/usr/bin/env bash
# Builds the tests and runs them under Mono in Xvfb, with HOME in a fresh folder so that no real registry is touched.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/AppController.Tests
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
home=$(mktemp -d)
trap 'rm -rf "$home"' EXIT
HOME="$home" xvfb-run -a mono "$runner" tests/AppController.Tests/bin/Debug/net48/AppController.Tests.dll "$@"
