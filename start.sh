#!/usr/bin/env bash
# Builds the program, starts the local servers and runs the window on standard input and output,
# one user action a line (README): ./start.sh < session.txt
cd "$(dirname "$0")" || exit 1
# As on macOS: logs go to ~/Desktop, and SpecialFolder.Personal is the home folder (Mono's meaning).
mkdir -p "$HOME/Desktop"; export XDG_DOCUMENTS_DIR="$HOME"
# A US English Mac: the run folders are named from the culture's date formats.
export LANG=en_US.UTF-8
dotnet build MacMBoxExport.csproj -nologo -v q -clp:NoSummary < /dev/null >&2 || exit 1
. stubs/servers.sh < /dev/null   # after the build: it points http_proxy at the local responder
exec dotnet bin/Debug/net10.0/MacMBoxExport.dll
