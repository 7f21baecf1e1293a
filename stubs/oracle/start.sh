#!/usr/bin/env bash
# The Oracle stand-in: MariaDB 10.11 in Oracle mode on 127.0.0.1:3310, data in run/mariadb.
#   start.sh        start (first run: make the data folder, database wms, user wms/wms, load *.sql); RUN sets the run folder
#   start.sh stop   stop it
# Idempotent; installs nothing; exits 0 once the server answers.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
run="${RUN:-$(cd "$here/../.." && pwd)/run}"
data="$run/mariadb"
sock="$run/mariadb.sock"
pid="$run/mariadb.pid"
port=3310
opts=(--no-defaults --user=root --datadir="$data" --bind-address=127.0.0.1 --port=$port
      --socket="$sock" --pid-file="$pid" --sql-mode=ORACLE --lower-case-table-names=1
      --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci --skip-log-bin)
root_sql() { mariadb --no-defaults -uroot --socket="$sock" "$@"; }
up() { mariadb-admin --no-defaults -uroot --socket="$sock" ping >/dev/null 2>&1; }
running() { [ -f "$pid" ] && kill -0 "$(cat "$pid")" 2>/dev/null; }

if [ "$1" = stop ]; then
    if running; then
        p="$(cat "$pid")"; kill "$p"
        for _ in $(seq 60); do kill -0 "$p" 2>/dev/null || break; sleep 0.5; done
    fi
    exit 0
fi

mkdir -p "$run"
fresh=
if [ ! -f "$data/standin.loaded" ]; then
    # absent, or a first start that did not finish: make it again
    fresh=1
    if running; then "$0" stop; fi
    rm -rf "$data"
    mariadb-install-db --no-defaults --user=root --datadir="$data" --lower-case-table-names=1 \
        --auth-root-authentication-method=socket --skip-test-db >"$run/mariadb-install.log" 2>&1 \
        || { cat "$run/mariadb-install.log" >&2; exit 1; }
fi
if ! running; then
    nohup /usr/sbin/mariadbd "${opts[@]}" </dev/null >>"$run/mariadb.log" 2>&1 &
fi
for _ in $(seq 120); do up && break; sleep 0.5; done
up || { echo "mariadb did not answer; see $run/mariadb.log" >&2; exit 1; }

if [ -n "$fresh" ]; then
    root_sql <<'SQL'
CREATE DATABASE IF NOT EXISTS wms;
CREATE DATABASE IF NOT EXISTS solritra_dbf;
CREATE USER IF NOT EXISTS 'wms'@'127.0.0.1' IDENTIFIED BY 'wms';
CREATE USER IF NOT EXISTS 'wms'@'localhost' IDENTIFIED BY 'wms';
GRANT ALL PRIVILEGES ON wms.* TO 'wms'@'127.0.0.1';
GRANT ALL PRIVILEGES ON wms.* TO 'wms'@'localhost';
GRANT ALL PRIVILEGES ON solritra_dbf.* TO 'wms'@'127.0.0.1';
GRANT ALL PRIVILEGES ON solritra_dbf.* TO 'wms'@'localhost';
FLUSH PRIVILEGES;
SQL
    # schema, functions, then the packages and procedures (every other file, in name order), seed last
    files=("$here/schema.sql" "$here/functions.sql")
    for f in "$here"/*.sql; do
        case "$(basename "$f")" in schema.sql|functions.sql|seed.sql) ;; *) files+=("$f") ;; esac
    done
    files+=("$here/seed.sql")
    for f in "${files[@]}"; do
        mariadb --no-defaults -h127.0.0.1 -P$port -uwms -pwms wms <"$f" \
            || { echo "loading $(basename "$f") failed" >&2; exit 1; }
    done
    touch "$data/standin.loaded"
    echo "mariadb: new data folder $data, loaded ${#files[@]} files"
fi
