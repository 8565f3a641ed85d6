#!/usr/bin/env bash
# Builds the stand-ins into stubs/bin, then runs the given command with them in place:
# libcoredll.so found through LD_LIBRARY_PATH, the pseudo-terminal fix preloaded, backslash
# paths mapped by Mono (MONO_IOMAP), the board's inputs read from stubs/board.txt, sound
# going to the sound card stand-in stubs/asound.conf.
set -euo pipefail
stubs=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$stubs/bin"
gcc -shared -fPIC -O2 -o "$stubs/bin/libcoredll.so" "$stubs/coredll.c"
gcc -shared -fPIC -O2 -o "$stubs/bin/libptyfix.so" "$stubs/ptyfix.c" -ldl
mcs -nologo -r:Mono.Posix -out:"$stubs/bin/Tool.exe" "$stubs/Tool.cs"
mcs -nologo -out:"$stubs/bin/AtsService.exe" "$stubs/AtsService.cs"
export ALSA_CONFIG_PATH=$stubs/asound.conf ATS_STUBS=$stubs MONO_IOMAP=all ATS_BOARD=${ATS_BOARD:-$stubs/board.txt}
export LD_LIBRARY_PATH=$stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH} LD_PRELOAD=$stubs/bin/libptyfix.so
exec "$@"
