#!/usr/bin/env bash
# Builds the game and runs every test. The tests read /Application and write /Documents, linked as
# run.sh links them (the test run's Documents/ is its own folder, emptied first).
set -e
here=$(cd "$(dirname "$0")" && pwd)
rm -rf "$here/tests/Documents"
mkdir -p "$here/tests/Documents"
ln -sfn "$here/Application" /Application
ln -sfn "$here/tests/Documents" /Documents
dotnet test "$here/tests/Evteto.Tests/Evteto.Tests.csproj" -nologo "$@"
