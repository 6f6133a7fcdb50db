#!/usr/bin/env bash
# Starts the site on 127.0.0.1: the SQL Server stand-in (creating its database from db/
# when it is missing), fastcgi-mono-server4 serving src/, and nginx in front of it.
# Logs, pids and the receipts the pages write go to run/. Stop everything with ./stop.sh.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p run
DB=${DB:-run/callcentre.sqlite}
if [ ! -f "$DB" ]; then
    python3 stubs/sqlserver/tds.py "$DB" --load db/schema.sql db/data.sql
fi
python3 stubs/sqlserver/tds.py "$DB" 14330 > run/sqlserver.log 2>&1 &
echo $! > run/sqlserver.pid
# receipts are written relative to the working directory, so run the server from run/
(cd run && exec fastcgi-mono-server4 /applications=/:"$PWD/../src" /socket=tcp:127.0.0.1:9000 > fastcgi.log 2>&1) &
echo $! > run/fastcgi.pid
nginx -c "$PWD/conf/nginx.conf" -p "$PWD" -e run/nginx-error.log
for i in $(seq 60); do
    curl -sf -o /dev/null http://127.0.0.1:8080/Login.aspx && break
    sleep 1
done
echo "Open http://127.0.0.1:8080/home.aspx"
