#!/usr/bin/env bash
# The game's start: builds, starts the game server stand-in on 127.0.0.1, then runs the start
# example with the game's HTTP requests sent through the stand-in as their proxy. Type lines on
# standard input (see example/Program.cs); end of input quits.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example/Example.csproj -nologo -v q >&2
dotnet build stubs/Server/Server.csproj -nologo -v q >&2
PORT="${GAME_SERVER_PORT:-5080}"
# The server stand-in keeps its players and scores in the game's save folder, so the two stay in step.
SAVE="${PERSISTENT_DATA_PATH:-$HOME/.local/share/tower-game}"
mkdir -p "$SAVE"
dotnet stubs/Server/bin/Debug/net10.0/GameServer.dll --urls "http://127.0.0.1:$PORT" --data-file "$SAVE/GameServer.json" >&2 &
SERVER=$!
trap 'kill $SERVER' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; do sleep 0.2; done
HTTP_PROXY="http://127.0.0.1:$PORT" dotnet example/bin/Debug/net10.0/Example.dll
