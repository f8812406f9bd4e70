#!/usr/bin/env bash
# Starts ZZ Fare under Mono, with the fare-site stand-in (stubs/FareSite) on this machine.
set -e
cd "$(dirname "$0")"
dotnet build TorroRio/TorroRio.csproj -v q -nologo
dotnet build stubs/FareSite/FareSite.csproj -v q -nologo
port=${FARE_SITE_PORT:-8480}
mono stubs/FareSite/bin/Debug/net48/FareSite.exe "$port" &
site=$!
trap 'kill $site 2>/dev/null' EXIT
export BROWSER_STANDIN_SITES="www.expedia.com=http://127.0.0.1:$port"
MONO_IOMAP=all mono TorroRio/bin/Debug/net48/ZZFare.exe "$@"
