#!/usr/bin/env bash
# Stand-in database for the pharmacy system: as root, installs Debian's postgresql where it is
# missing, starts this machine's PostgreSQL 15, sets the password that src/App.config uses,
# creates database yakuzai where it is missing and loads stubs/yakuzai.sql. Safe to run twice.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
if ! command -v pg_ctlcluster >/dev/null; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
psql() { (cd / && PGOPTIONS=--client-min-messages=warning runuser -u postgres -- psql -v ON_ERROR_STOP=1 -q "$@"); }
psql -c "ALTER USER postgres PASSWORD 'yakuzai'"
[ -n "$(psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'yakuzai'")" ] || psql -c "CREATE DATABASE yakuzai"
psql -d yakuzai < "$here/yakuzai.sql"
