#!/bin/bash
# Starts the ARK server tool here: builds it with its stand-ins (stubs/), serves the SteamCMD zip
# on 127.0.0.1, points the tool's download setting at it, and runs the tool under Mono (under
# xvfb-run when there is no display). The download server stops when the tool exits.
set -e
cd "$(dirname "$0")/src"
dotnet build ARKServerTool.csproj -v q -nologo
cd bin/Debug/net48
PORT=${PORT:-8765}
python3 -m http.server "$PORT" --bind 127.0.0.1 --directory download >/dev/null 2>&1 &
SERVER=$!
trap 'kill $SERVER' EXIT
sed -i "s#<value>[^<]*</value>#<value>http://127.0.0.1:$PORT/steamCMD.zip</value>#" ARKServerTool.exe.config
export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then mono ARKServerTool.exe; else xvfb-run -a mono ARKServerTool.exe; fi
