#!/usr/bin/env bash
# Starts the local servers the program and the tests use, and exports the settings that point
# the program at them. Source it: `. stubs/servers.sh`. What is already running is left running.
#   IMAP: Dovecot on 127.0.0.1:10143 (stubs/dovecot/start.sh)
#   Microsoft Graph stand-in: http://127.0.0.1:5099/v1.0 over $MBOXEXPORT_MAILSTORE
#   web responder for the connectivity check: proxy on 127.0.0.1:18080
here=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
export MBOXEXPORT_MAILSTORE=${MBOXEXPORT_MAILSTORE:-/tmp/mbx-store}
export MBOXEXPORT_CLOUD_DIR=${MBOXEXPORT_CLOUD_DIR:-/tmp/mbx-cloud}
mkdir -p "$MBOXEXPORT_MAILSTORE" "$MBOXEXPORT_CLOUD_DIR"
listening() { (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null; }
listening 10143 || bash "$here/dovecot/start.sh" >&2
listening 18080 || (nohup python3 "$here/web/responder.py" 18080 >/dev/null 2>&1 &)
if ! listening 5099; then
  dotnet build "$here/GraphServer" -nologo -v q -clp:NoSummary >&2
  (nohup dotnet "$here/GraphServer/bin/Debug/net10.0/GraphServer.dll" 5099 --store "$MBOXEXPORT_MAILSTORE" >/tmp/mbx-graph.log 2>&1 &)
  for i in $(seq 1 50); do listening 5099 && break; sleep 0.2; done
fi
for i in $(seq 1 25); do listening 18080 && break; sleep 0.2; done
# Set after the build above, which must reach the package registry directly.
export MBOXEXPORT_GRAPH_URL=http://127.0.0.1:5099/v1.0
export http_proxy=http://127.0.0.1:18080 HTTP_PROXY=http://127.0.0.1:18080
export no_proxy=127.0.0.1,localhost NO_PROXY=127.0.0.1,localhost
