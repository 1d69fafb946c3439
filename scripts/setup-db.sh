#!/usr/bin/env bash
# Starts PostgreSQL, creates the role and database codestash, and loads the schema with its rows.
set -e
cd "$(dirname "$0")/.."
pg_ctlcluster 15 main start 2>/dev/null || pg_ctlcluster 15 main status >/dev/null
su postgres -c "psql -qtc \"SELECT 1 FROM pg_roles WHERE rolname='codestash'\"" | grep -q 1 ||
    su postgres -c "psql -qc \"CREATE ROLE codestash LOGIN PASSWORD 'codestash'\""
su postgres -c "psql -qtc \"SELECT 1 FROM pg_database WHERE datname='codestash'\"" | grep -q 1 ||
    su postgres -c "psql -qc 'CREATE DATABASE codestash OWNER codestash'"
PGPASSWORD=codestash psql -q -h 127.0.0.1 -U codestash -d codestash -v ON_ERROR_STOP=1 -f 001_CodeStash/src/App_Data/CodeStash.sql
