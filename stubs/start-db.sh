#!/usr/bin/env bash
# Starts the PostgreSQL cluster that stands in for the host's SQL Server database, makes the
# bulkdataedit role and database where missing, and loads schema.sql and data.sql, which lay the
# tables and the sample data anew on every run.
set -e
cd "$(dirname "$0")"
if ! command -v pg_ctlcluster >/dev/null || [ -z "$(ls /usr/lib/postgresql 2>/dev/null)" ]; then
    apt-get update && apt-get install -y postgresql
fi
if [ -z "$(pg_lsclusters -h)" ]; then
    pg_createcluster "$(ls /usr/lib/postgresql | sort -n | tail -1)" main
fi
read -r version cluster port status rest <<< "$(pg_lsclusters -h | head -1)"
[ "$status" = online ] || pg_ctlcluster "$version" "$cluster" start
as_postgres() { (cd / && runuser -u postgres -- psql -p "$port" -v ON_ERROR_STOP=1 -qtAc "$1"); }
[ "$(as_postgres "SELECT 1 FROM pg_roles WHERE rolname = 'bulkdataedit'")" = 1 ] ||
    as_postgres "CREATE ROLE bulkdataedit LOGIN PASSWORD 'bulkdataedit'"
[ "$(as_postgres "SELECT 1 FROM pg_database WHERE datname = 'bulkdataedit'")" = 1 ] ||
    as_postgres "CREATE DATABASE bulkdataedit OWNER bulkdataedit"
PGPASSWORD=bulkdataedit PGOPTIONS='-c client_min_messages=warning -c search_path=dbo' \
    psql -h localhost -p "$port" -U bulkdataedit -d bulkdataedit -v ON_ERROR_STOP=1 -q -f schema.sql -f data.sql
