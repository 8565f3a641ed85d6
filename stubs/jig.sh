#!/usr/bin/env bash
# Stand-in for the test jig and the ATS server's UDP side: each answers each byte plus one with
# the line feed kept, or, as a loop-back plug, gives the bytes back unchanged.
#   jig.sh serial LINK [echo|mute]  a pseudo-terminal linked as LINK, the board's serial port;
#                                   mute: a cut wire, nothing comes back
#   jig.sh udp PORT                 UDP on 127.0.0.1:PORT, answering each datagram to its sender
case "$1" in
serial) case "${3:-}" in echo) answer=cat ;; mute) answer="sleep infinity" ;; *) answer="bash $0 plus" ;; esac
        exec socat pty,raw,echo=0,link="$2" EXEC:"$answer" ;;
udp) exec socat UDP4-RECVFROM:"$2",bind=127.0.0.1,fork EXEC:"bash $0 plus" ;;
plus) exec stdbuf -o0 tr '\000-\011\013-\376' '\001-\012\014-\377' ;;
esac
