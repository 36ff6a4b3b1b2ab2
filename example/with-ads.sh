#!/usr/bin/env bash
# Starts the stand-in ad server (stubs/AdServer) on 127.0.0.1 and runs the host with http_proxy
# pointing at it, so the game loads its ad feeds; the server stops when the game ends.
# Usage: bash example/with-ads.sh [host options], e.g. --seed 1 --data DIR. Port: AD_SERVER_PORT (8765).
set -euo pipefail
cd "$(dirname "$0")/.."
port=${AD_SERVER_PORT:-8765}
dotnet build stubs/AdServer -v q -nologo >&2
dotnet build example -v q -nologo >&2
log=$(mktemp)
dotnet stubs/AdServer/bin/Debug/net10.0/AdServer.dll "$port" >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
until grep -q listening "$log"; do
    kill -0 $server 2>/dev/null || { cat "$log" >&2; exit 1; }
    sleep 0.1
done
http_proxy=http://127.0.0.1:$port dotnet example/bin/Debug/net10.0/example.dll "$@"
