#!/usr/bin/env bash
# ./scripts/site.sh start|stop: serves the web site on http://127.0.0.1:8300/ (nginx in front of
# fastcgi-mono-server4 on 127.0.0.1:9300); the hosts' output goes to .run/.
set -e
cd "$(dirname "$0")/.."
root=$PWD
case "$1" in
start)
    mkdir -p .run/tmp
    dotnet build 001_CodeStash/src/CodeStash.csproj -nologo -v q
    TMPDIR=$root/.run/tmp MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:$root/001_CodeStash/src \
        /socket=tcp:127.0.0.1:9300 > .run/fastcgi.log 2>&1 &
    echo $! > .run/fastcgi.pid
    nginx -p "$root/" -c host/nginx.conf
    for i in $(seq 60); do
        curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8300/ | grep -q 401 && exit 0
        sleep 1
    done
    echo "the site did not start: see .run/" >&2
    exit 1 ;;
stop)
    [ -f .run/nginx.pid ] && nginx -p "$root/" -c host/nginx.conf -s stop || true
    [ -f .run/fastcgi.pid ] && kill "$(cat .run/fastcgi.pid)" 2>/dev/null || true
    rm -f .run/fastcgi.pid ;;
*)
    echo "usage: $0 start|stop" >&2
    exit 2 ;;
esac
