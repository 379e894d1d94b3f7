#!/usr/bin/env bash
# Starts the game. /Application is linked to the checkout's Application/ folder and /Documents to a
# writable, git-ignored Documents/ folder, as the PlayStation Mobile runtime mounts them.
# Drive it with a touch script: PSM_TOUCH=script ./run.sh (format in README.md).
set -e
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$here/Documents"
ln -sfn "$here/Application" /Application
ln -sfn "$here/Documents" /Documents
dotnet build "$here/src/Evteto.csproj" -nologo -v q -clp:NoSummary
exec dotnet "$here/src/bin/Debug/net10.0/Evteto.dll" "$@"
