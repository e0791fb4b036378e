#!/usr/bin/env bash
# Serves this example at http://127.0.0.1:8080/: Mono's ASP.NET (fastcgi-mono-server4) behind nginx.
# Ctrl+C or a TERM stops both.
cd "$(dirname "$0")" || exit 1
fastcgi-mono-server4 /applications=/:"$PWD" /socket=tcp:127.0.0.1:9000 &
mono=$!
trap 'kill $mono $nginx 2>/dev/null; exit' INT TERM EXIT
nginx -p "$PWD" -c nginx.conf -e stderr &
nginx=$!
wait $nginx
