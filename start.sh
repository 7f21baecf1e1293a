#!/usr/bin/env bash
# Starts the back end on this machine: the database stand-in, then the ASP.NET host
# (fastcgi-mono-server4 behind nginx) serving 008's web services on http://127.0.0.1:${PORT:-8080}/.
# "start.sh stop" stops them. It installs nothing (see README) and expects a built solution.
set -e
top="$(cd "$(dirname "$0")" && pwd)"
run="${RUN:-$top/run}"
web="$top/008_SOLRITRAQuaraRel/web"
port="${PORT:-8080}"
fcgi="${FCGI_PORT:-9000}"
mkdir -p "$run/nginx"

stop() {
    [ -f "$run/nginx/nginx.pid" ] && nginx -c "$run/nginx/nginx.conf" -s stop 2>/dev/null || true
    [ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true
    rm -f "$run/fastcgi.pid"
    [ -x "$top/stubs/oracle/start.sh" ] && "$top/stubs/oracle/start.sh" stop || true
}
if [ "$1" = stop ]; then stop; exit 0; fi

[ -f "$web/bin/SOLRITRA.QuaraRel.dll" ] || { echo "build first: dotnet build" >&2; exit 1; }
[ -x "$top/stubs/oracle/start.sh" ] && "$top/stubs/oracle/start.sh"

if ! [ -f "$run/fastcgi.pid" ] || ! kill -0 "$(cat "$run/fastcgi.pid")" 2>/dev/null; then
    cd "$web"
    MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:$fcgi \
        > "$run/fastcgi.log" 2>&1 &
    echo $! > "$run/fastcgi.pid"
    cd "$top"
fi

cat > "$run/nginx/nginx.conf" <<CONF
pid $run/nginx/nginx.pid;
error_log $run/nginx/error.log;
events {}
http {
    access_log $run/nginx/access.log;
    client_body_temp_path $run/nginx;
    fastcgi_temp_path $run/nginx;
    proxy_temp_path $run/nginx;
    server {
        listen 127.0.0.1:$port;
        location / {
            root $web;
            fastcgi_pass 127.0.0.1:$fcgi;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
[ -f "$run/nginx/nginx.pid" ] && kill -0 "$(cat "$run/nginx/nginx.pid")" 2>/dev/null || nginx -c "$run/nginx/nginx.conf"

# Ready when the first service answers (Mono compiles the application on the first request).
for i in $(seq 1 120); do
    curl -sf "http://127.0.0.1:$port/wsQuaraRel.asmx?wsdl" >/dev/null && { echo "serving on http://127.0.0.1:$port/"; exit 0; }
    sleep 1
done
echo "the host did not answer; see $run/fastcgi.log" >&2
exit 1
