#!/bin/bash
# Builds the site and serves it on http://127.0.0.1:8080/ until Ctrl+C.
set -e
cd "$(dirname "$0")"
dotnet build src
[ -f App_Data/eShop.db ] || sqlite3 App_Data/eShop.db < App_Data/eShop.sql
tmp=$(mktemp -d)
sed "s#ROOT#$PWD#" nginx.conf > "$tmp/nginx.conf"
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$tmp"' EXIT
trap 'exit 0' INT TERM
fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:9000 &
nginx -p "$tmp" -c "$tmp/nginx.conf" &
wait
