#!/usr/bin/env bash
# Starts TestApp2 as its hosting page would: builds everything, starts the stand-in highscore server on
# 127.0.0.1 at a free port, points the game's highscore address at it through the HTTP proxy setting
# (http_proxy), then runs the example host, which reads commands from standard input until it ends.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build TestApp2.slnx -nologo -v q -clp:ErrorsOnly >&2
log=$(mktemp)
dotnet stubs/HighscoreServer/bin/Debug/net10.0/HighscoreServer.dll > "$log" &
server=$!
trap 'kill $server; rm -f "$log"' EXIT
until [ -s "$log" ]; do sleep 0.1; done
export http_proxy=$(head -n 1 "$log")
echo "highscore server (stand-in) at $http_proxy, reached through http_proxy" >&2
dotnet example/bin/Debug/net10.0/Example.dll
