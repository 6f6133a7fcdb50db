#!/usr/bin/env bash
# Stops what start.sh started.
cd "$(dirname "$0")"
[ -f run/nginx.pid ] && nginx -c "$PWD/conf/nginx.conf" -p "$PWD" -e run/nginx-error.log -s stop
for p in fastcgi sqlserver; do
    [ -f run/$p.pid ] && kill "$(cat run/$p.pid)" 2>/dev/null
    rm -f run/$p.pid
done
true
