#!/usr/bin/env bash
# Starts the server stand-in on 127.0.0.1:$PORT (default 5080) and the app on the launcher stand-in;
# the app's screen is printed as text and takes commands on standard input (see README, Start).
cd "$(dirname "$0")"
port="${PORT:-5080}"
export TELDANEX_SERVER="http://127.0.0.1:$port"
out=$(dotnet build stubs/Launcher -v q -nologo 2>&1) || { echo "$out" >&2; exit 1; }
log="${TMPDIR:-/tmp}/teldanex-server.log"
dotnet stubs/server/bin/Debug/net10.0/StubServer.dll --urls "$TELDANEX_SERVER" > "$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; do
    kill -0 $server 2>/dev/null || { cat "$log" >&2; exit 1; }
    sleep 0.2
done
dotnet stubs/Launcher/bin/Debug/net10.0/Launcher.dll
