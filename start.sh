#!/bin/bash
# Builds RalvoTo and serves it at http://127.0.0.1:8080/RalvoTo.svc/<Operation> (nginx -> fastcgi-mono-server4),
# with the SQL Server and carrier stand-ins; stays until stopped. Logs and journals go to run/.
set -e
cd "$(dirname "$0")"
root=$PWD
dotnet build src/RalvoTo.csproj -nologo -v q
dotnet build stubs/Stubs.csproj -nologo -v q
mkdir -p run/tmp
pids=()
trap 'exit' INT TERM
trap 'kill "${pids[@]}" 2>/dev/null; wait' EXIT
dotnet stubs/bin/Stubs.dll "$root/run" > run/stubs.log 2>&1 & pids+=($!)
(cd deploy && exec fastcgi-mono-server4 /applications=/:"$root/deploy" /socket=tcp:127.0.0.1:9000 > "$root/run/fastcgi.log" 2>&1) & pids+=($!)
nginx -p "$root/run" -c "$root/host/nginx.conf" & pids+=($!)
echo "RalvoTo: http://127.0.0.1:8080/RalvoTo.svc"
wait
