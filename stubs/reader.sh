#!/bin/bash
# Stand-in for the bootloader reader: builds the pcscd reader driver standin_reader.c and runs Debian's pcscd with it.
#   start   (re)starts pcscd with the stand-in reader and waits until it is listed
#   unplug  restarts pcscd with no reader, as when the reader is unplugged
#   stop    ends the pcscd that this script started
# The flash image that "run application" writes is stubs/run/flash.bin.
set -e
RUN="$(cd "$(dirname "$0")" && pwd)/run"
mkdir -p "$RUN/reader" "$RUN/empty"

stop() {
    if [ -f "$RUN/pcscd.pid" ]; then
        kill "$(cat "$RUN/pcscd.pid")" 2>/dev/null || true
        rm -f "$RUN/pcscd.pid"
        while [ -e /run/pcscd/pcscd.pid ]; do sleep 0.1; done
    fi
}

run() {
    stop
    pcscd -f -i -c "$RUN/$1" > "$RUN/pcscd.log" 2>&1 &
    echo $! > "$RUN/pcscd.pid"
    for i in $(seq 100); do
        grep -q "daemon ready" "$RUN/pcscd.log" && return 0
        sleep 0.1
    done
    cat "$RUN/pcscd.log" >&2
    return 1
}

case "$1" in
start)
    gcc -shared -fPIC -Wall -o "$RUN/standin_reader.so" "$(dirname "$0")/standin_reader.c" \
        $(pkg-config --cflags --libs libpcsclite) -lcrypto
    touch "$RUN/flash.bin"
    printf 'FRIENDLYNAME "Stand-in Bootloader Reader"\nDEVICENAME %s\nLIBPATH %s\nCHANNELID 0\n' \
        "$RUN/flash.bin" "$RUN/standin_reader.so" > "$RUN/reader/reader.conf"
    run reader ;;
unplug)
    run empty ;;
stop)
    stop ;;
*)
    echo "usage: $0 start|unplug|stop" >&2
    exit 2 ;;
esac
