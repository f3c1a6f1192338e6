#!/usr/bin/env bash
# Stand-in for the C5100 battery analyzer: makes its serial line (a socat pseudo-terminal pair whose
# program end is linked at /dev/ttyUSB9, or $C5100_PORT, where Mono's SerialPort.GetPortNames()
# lists it), builds the pty shim that lets Mono 6.8's SerialPort.Open() work on it, and runs the
# device (c5100sim.py) on the other end. Lines typed on standard input go to the device
# (insert CAPACITY_MAH CHARGE_PCT, remove, printer ok|off|offline|paperout, state).
#
#   start.sh [device options]                    the device alone, until stopped
#   start.sh [device options] -- COMMAND [ARGS]  the device, and COMMAND run with the shim preloaded
#
# Device options: see python3 c5100sim.py --help (e.g. --battery 1800,60, --fw 0150, -v).
set -u
here=$(cd "$(dirname "$0")" && pwd)
port=${C5100_PORT:-/dev/ttyUSB9}
shim=$here/../ptyshim/bin/ptyshim.so
sim_args=()
while [ $# -gt 0 ] && [ "$1" != "--" ]; do sim_args+=("$1"); shift; done
[ $# -gt 0 ] && shift

if [ ! -f "$shim" ] || [ "$here/../ptyshim/ptyshim.c" -nt "$shim" ]; then
  mkdir -p "$(dirname "$shim")"
  gcc -shared -fPIC -O2 -o "$shim" "$here/../ptyshim/ptyshim.c" -ldl || exit 1
fi

# Both end with this script, even when it is killed outright; socat then removes its links.
orphan_guard="setpriv --pdeathsig TERM"
dev=$(mktemp -u /tmp/c5100-dev.XXXXXX)
$orphan_guard socat pty,raw,echo=0,link="$port" pty,raw,echo=0,link="$dev" & socat_pid=$!
for _ in $(seq 50); do [ -e "$dev" ] && [ -e "$port" ] && break; sleep 0.1; done
$orphan_guard python3 "$here/c5100sim.py" --port "$dev" "${sim_args[@]}" <&0 & sim_pid=$!
pts=$(readlink -f "$dev")
for _ in $(seq 50); do ls -l "/proc/$sim_pid/fd" 2>/dev/null | grep -q "$pts\$" && break; sleep 0.1; done

stop() { kill "$sim_pid" "$socat_pid" 2>/dev/null; wait "$sim_pid" "$socat_pid" 2>/dev/null; }
trap 'stop; exit 143' TERM INT
if [ $# -gt 0 ]; then
  LD_PRELOAD="$shim${LD_PRELOAD:+:$LD_PRELOAD}" MONO_IOMAP=${MONO_IOMAP:-all} "$@"
  rc=$?
else
  wait "$sim_pid"
  rc=$?
fi
stop
exit $rc
