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

# The printers' stand-in: Debian's CUPS. One scheduler serves every stack of the machine (its socket is
# shared across network namespaces), so it is started only when not running and never stopped here.
# Queues named as the seed's printers (AG5CEQPT), made when missing: LASER01, a cups-pdf queue (its PDFs
# land in ~/PDF of the user who prints), and ZEBRA01, for raw ZPL, which writes each job over the file
# /var/spool/zebra/ZEBRA01 (file devices need FileDevice Yes in cups-files.conf; stubs/cups/zpl.ppd).
(
    flock 9
    running() { lpstat -r 2>/dev/null | grep -q 'scheduler is running'; }
    conf=/etc/cups/cups-files.conf
    if ! grep -q '^FileDevice Yes' "$conf"; then
        echo 'FileDevice Yes' >> "$conf"
        running && kill -HUP "$(cat /run/cups/cupsd.pid)" && sleep 3
    fi
    for i in $(seq 1 30); do running && break; [ "$i" = 1 ] && cupsd; sleep 1; done
    mkdir -p /var/spool/zebra
    lpstat -v LASER01 >/dev/null 2>&1 ||
        lpadmin -p LASER01 -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
    lpstat -v ZEBRA01 >/dev/null 2>&1 ||
        lpadmin -p ZEBRA01 -E -v file:///var/spool/zebra/ZEBRA01 -P "$top/stubs/cups/zpl.ppd"
) 9>/tmp/cups-start.lock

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
