#!/usr/bin/env bash
# Starts AtsTestClient with every stand-in: the jig on COM1-COM6 (links in stubs/run, the
# program's working directory), the ATS server's UDP side and web service on loopback, and the
# tool stand-ins as Etc\AtsSetup.exe beside the program and \Tools\HdmiOut.exe. Tools started
# are logged in stubs/run/tools.log. ATS_ZONE sets the web service's allowed zone.
set -euo pipefail
stubs=$(cd "$(dirname "$0")" && pwd)
[ -n "${ATS_STUBS:-}" ] || exec bash "$stubs/with-stubs.sh" bash "$0" "$@"
out=$(dirname "$stubs")/src/AtsTestClient/bin/Debug/net48
dotnet build -nologo -v q "$(dirname "$stubs")/src/AtsTestClient"
mkdir -p "$out/Etc" /Tools "$stubs/run"
cp "$stubs/bin/Tool.exe" "$out/Etc/AtsSetup.exe"
cp "$stubs/bin/Tool.exe" /Tools/HdmiOut.exe
cd "$stubs/run"
export ATS_TOOL_LOG=$stubs/run/tools.log
trap 'kill $(jobs -p) 2>/dev/null' EXIT
for n in 1 2 3 4 5; do bash "$stubs/jig.sh" serial COM$n & done
bash "$stubs/jig.sh" serial COM6 echo &
bash "$stubs/jig.sh" udp 5000 &
mono "$stubs/bin/AtsService.exe" http://127.0.0.1:8099/ "${ATS_ZONE:-127.}" &
sleep 1
mono "$out/AtsTestClient.exe"
