#!/bin/sh
# Creates the database that stands in for SQL Server: starts a PostgreSQL cluster of its own on 127.0.0.1:55432
# (data in $NORVETOR_PGDATA, default /tmp/norvetor-pg), creates the database "siparis", loads the stand-in's
# SQL file (stubs/MirolorFramework/tsql.sql) and then db/schema.sql through the sqlcmd stand-in.
# Needs a build first (dotnet build). Run it again to start from an empty database.
set -e
cd "$(dirname "$0")/.."
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
DATA=${NORVETOR_PGDATA:-/tmp/norvetor-pg}
PORT=55432
as_postgres() { if [ "$(id -u)" = 0 ]; then su postgres -s /bin/sh -c "$1"; else sh -c "$1"; fi; }
if [ ! -f "$DATA/PG_VERSION" ]; then
  mkdir -p "$DATA"
  [ "$(id -u)" = 0 ] && chown postgres "$DATA"
  as_postgres "$PGBIN/initdb -D $DATA -A trust -U postgres -E UTF8 --locale=C.UTF-8 >/dev/null"
fi
if ! as_postgres "$PGBIN/pg_ctl -D $DATA status" >/dev/null 2>&1; then
  as_postgres "$PGBIN/pg_ctl -D $DATA -o '-p $PORT -k $DATA -c listen_addresses=127.0.0.1' -l $DATA/server.log -w start >/dev/null"
fi
PSQL="psql -X -q -h 127.0.0.1 -p $PORT -U postgres -v ON_ERROR_STOP=1"
$PSQL -d postgres -c "DROP DATABASE IF EXISTS siparis" -c "CREATE DATABASE siparis"
$PSQL -d siparis -f stubs/MirolorFramework/tsql.sql
mono stubs/sqlcmd/bin/Debug/net48/sqlcmd.exe -i db/schema.sql
echo "database siparis ready on 127.0.0.1:$PORT"
