#!/usr/bin/env bash
# Starts Prirevia Mobile against the stand-in reporting server (stubs/server): builds what is
# missing or older than its sources, starts the server on a free port of 127.0.0.1 with its
# shipped data, writes server.properties beside the program so that the sign-in offers that
# server, and runs the program under Mono (through xvfb-run when there is no display). The server
# stops when the program exits. Sign in as alice/alice123 or bob/bob123. STAND_IN_OPTIONS passes
# options to the server, such as --basic or --ntlm for another sign-in.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
app=src/bin/Debug/net48
server=stubs/server/bin/Debug/net48/StandInServer.exe

if [ ! -f "$app/PrireviaMobile.exe" ] || [ ! -f "$server" ] \
    || [ -n "$(find src stubs \( -name '*.cs' -o -name '*.csproj' -o -name '*.resources' \) -not -path '*/obj/*' -newer "$server" -print -quit)" ]; then
    dotnet build stubs/server/StandInServer.csproj -nologo -v q "-clp:NoSummary;ErrorsOnly" || exit 1
fi

# The same port as last time when it is free, so that a saved sign-in finds its server again.
log=$app/stand-in-server.log
port=$(cat "$app/stand-in-server.port" 2>/dev/null || echo 18080)
for try in 1 2 3 4 5 6 7 8 9 10; do
    if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
        mono "$server" "$port" stubs/server/data ${STAND_IN_OPTIONS:-} >"$log" 2>&1 &
        pid=$!
        for i in $(seq 100); do
            grep -q "^stand-in server at" "$log" 2>/dev/null && break
            kill -0 $pid 2>/dev/null || break
            sleep 0.1
        done
        grep -q "^stand-in server at" "$log" 2>/dev/null && break
        kill $pid 2>/dev/null
        pid=
    fi
    port=$((20000 + RANDOM % 40000))
done
if [ -z "${pid:-}" ]; then
    echo "the stand-in server did not start; see $log" >&2
    exit 1
fi
trap 'kill $pid 2>/dev/null' EXIT
echo "$port" >"$app/stand-in-server.port"
echo "Server.URLs=http://127.0.0.1:$port/prirevia/mobile" >"$app/server.properties"
echo "stand-in server at http://127.0.0.1:$port/prirevia/mobile (log: $log)"

run=(mono "$app/PrireviaMobile.exe")
if [ -z "${DISPLAY:-}" ] && command -v xvfb-run >/dev/null; then run=(xvfb-run -a "${run[@]}"); fi
"${run[@]}" "$@"
