#!/usr/bin/env bash
# Builds the projects and starts the SQL Server stand-in on port 1433, fastcgi-mono-server4 on
# 127.0.0.1:9000 and nginx on http://127.0.0.1:8080/; stays until Ctrl-C, then stops what it started.
set -e
cd "$(dirname "$0")"
app=$PWD/src/TestWebService
dotnet build "$app/TestWebService.csproj"
dotnet build stubs/SqlServer/SqlServer.csproj
run=$(mktemp -d)
chmod 755 "$run"
sed "s|@APP@|$app|" nginx.conf > "$run/nginx.conf"
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
trap 'exit 130' INT TERM
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe 1433 &
fastcgi-mono-server4 /applications=/:"$app" /socket=tcp:127.0.0.1:9000 &
nginx -p "$run/" -c "$run/nginx.conf" &
echo "Serving http://127.0.0.1:8080/employee.asmx (Ctrl-C stops)"
wait
