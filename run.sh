#!/usr/bin/env bash
# Builds the game and starts it in the host with the content server stand-in; commands are read from standard input.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example/Host.csproj -v q -nologo >&2
exec mono example/bin/Debug/net48/Host.exe --server
