#!/usr/bin/env bash
# Stand-in for the JetScan Classic currency counter (010 JetScanClassic) at the far end of a socat pty pair:
# it counts a stack of US notes and sends the batch report over the serial line, framed as JetScanClassic
# reads it: STX and a 6-character header, lines ending "\n\r" (the batch line, the totals line "TOTAL" +
# 4-digit note count + value in dollars, then the count of $1, $2, $5, $10, $20, $50 and $100 notes), ETX.
# Use it as the EXEC end of socat; it waits DELAY seconds (the operator feeding the stack) before reporting,
# then holds its end of the line until socat closes it.
#   socat pty,raw,echo=0,link=/dev/ttyUSB90 EXEC:"jetscan-counter.sh DELAY BATCH N1 N2 N5 N10 N20 N50 N100"
delay=$1 batch=$2
shift 2
denominations=(1 2 5 10 20 50 100)
count=0 value=0
for i in "${!denominations[@]}"; do
  n=$(( ${@:i+1:1} + 0 ))
  count=$((count + n))
  value=$((value + n * denominations[i]))
done
sleep "$delay"
printf '\002JSPRO \n\rBATCH %03d\n\rTOTAL%04d%d' "$batch" "$count" "$value"
for i in "${!denominations[@]}"; do printf '\n\r%d' $(( ${@:i+1:1} + 0 )); done
printf '\n\r\003'
# keep the line open until socat ends it, so that the report waits in the pty for a reader that opens later
cat >/dev/null
