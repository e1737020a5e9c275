#!/bin/sh
# Starts the stand-in news sites (nginx on 127.0.0.1:80) and points every host named by a
# server_name in conf.d/ at 127.0.0.1 through /etc/hosts. Needs root; run it again to reload after a change.
dir=$(cd "$(dirname "$0")" && pwd)
for host in $(sed -n 's/^\s*server_name\s\+\([^;]*\);.*/\1/p' "$dir"/conf.d/*.conf 2>/dev/null); do
	grep -q "^127\.0\.0\.1\s\+$host\$" /etc/hosts || echo "127.0.0.1 $host" >> /etc/hosts
done
mkdir -p /tmp/snipper-sites
if [ -s /tmp/snipper-sites/nginx.pid ] && kill -0 "$(cat /tmp/snipper-sites/nginx.pid)" 2>/dev/null; then
	nginx -p "$dir/" -c nginx.conf -s reload
else
	nginx -p "$dir/" -c nginx.conf
fi
