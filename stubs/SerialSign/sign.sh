#!/bin/sh
# Stand-in for the serial LED sign: makes the pty pair /tmp/ttyV0 (the program's port) and
# /tmp/ttyV1, and prints every message that arrives until stopped.
# Start the program with LD_PRELOAD=<this folder>/ttyfix.so and its port set to /tmp/ttyV0.
dir=$(cd "$(dirname "$0")" && pwd)
[ -f "$dir/ttyfix.so" ] || gcc -shared -fPIC -o "$dir/ttyfix.so" "$dir/ttyfix.c" -ldl || exit 1
socat pty,raw,echo=0,link=/tmp/ttyV0 pty,raw,echo=0,link=/tmp/ttyV1 &
socat_pid=$!
reader_pid=
trap 'kill $socat_pid $reader_pid 2>/dev/null' EXIT
trap 'exit 130' INT TERM
while [ ! -e /tmp/ttyV0 ] || [ ! -e /tmp/ttyV1 ]; do
	kill -0 $socat_pid 2>/dev/null || exit 1
	sleep 0.1
done
echo "sign ready: program port /tmp/ttyV0"
python3 -u "$dir/sign.py" /tmp/ttyV1 &
reader_pid=$!
wait $reader_pid
