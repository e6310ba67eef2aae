#!/usr/bin/env python3
"""Stand-in for an МШС4 controller (node 1) on an S1 serial line (57600 8N1).

On the same line it answers as an ОС Стрелец-Мониторинг at node 2 (and at the nodes --stations names):
type byte 0x3B (27 | 1 << 5) and firmware 0 at RAM 0, RAM and ROM of its own (the station's
programmer keeps its table in ROM from 0).

It stands in for the device hardware that S1Adapter (PsAPI.cs, Adapter.cs) talks to. It starts
    socat -d -d pty,raw,echo=0,link=<tmp>/mshs4 pty,raw,echo=0,link=<--link>
opens the first end and answers the S1 frames that arrive on the second (the port the user picks in
the programs, e.g. /dev/ttyS40, which Mono's SerialPort.GetPortNames lists).

Frames: request [2A][dest][src|seq<<6][cmd][len][payload][CRC hi][CRC lo]
        reply   [2A][src|seq<<6][node|seq<<6][cmd][80|len][data][CRC hi][CRC lo]
CRC-16/CCITT-FALSE (poly 0x1021, init 0xFFFF) over the frame from the 2A start byte, high byte first
(S1Adapter/src/Ports/CCITT_16.cs). RAM, ROM/EEPROM and the event journal live in memory.

Standard input (one command a line): alarm <trail> [partition] | fire <trail> [partition] |
restore <trail> | event <code> [address] [partition] | state | help
"""
import argparse, ctypes, datetime, os, select, shutil, signal, subprocess, sys, tempfile, threading, time

TRAILS, PARTITIONS, RELAY_GROUPS = 4, 8, 2
TRAIL_VECTOR, CLOCK, EVENT_INDEX, RELAYS = 3, 13, 0x0B, 0x1B   # RAM offsets the programs read
BYPASS, TESTING = 7, 8                    # the stand-in's own bits: bypassed / testing trails
PARTITION_VECTORS, JOURNAL = 0xE0, 4096
# partition state vectors: RAM 0xE0 + index, bit (partition - 1), in the order that
# Core.Managment.ManagmentUtils.GetManagmentItemEventByVector reads them:
# 0 guard alarm, 1 technological, 2 fire, 3 fire attention, 4 fault break, 5 fault, 6 compulsion,
# 7 on guard, 8 short, 9 panic, 10 delay, 11 re-guard, 12 break (the reader polls it every 4 s)
V_GUARD_ALARM, V_FIRE, V_FIRE_ATTENTION, V_ON_GUARD, V_BREAK = 0, 2, 3, 7, 12
TRAIL_ID = 127                            # table ID of trail n is 127 + n (of relay n: 131 + n)
# event codes (GarmeNex parser ranges): trails 0-23, partitions 24-30, relays 72-78
EV_ALARM, EV_FIRE, EV_BYPASS, EV_TESTING = 5, 8, 16, 17
EV_GUARD = {0: 27, 1: 28, 2: 29, 3: 30, 4: 28}   # guard on, off, reset fire/break, re-guard, forced off
EV_RELAY = 74


def crc16(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021) & 0xFFFF if crc & 0x8000 else (crc << 1) & 0xFFFF
    return crc


class Device:
    TYPE_BYTE, FIRMWARE = 0x96, 0x01      # МШС4: type 22 | subtype 4 << 5, firmware 1

    def __init__(self, node, skew):
        self.node, self.offset = node, datetime.timedelta(seconds=skew)
        self.ram = bytearray(1 << 23)
        self.rom = bytearray(b'\xff') * (1 << 23)
        self.ram[0:2] = bytes([self.TYPE_BYTE, self.FIRMWARE])
        self.ram[JOURNAL:JOURNAL + 4096] = b'\xff' * 4096
        self.trail_partition = {}
        self.lock = threading.Lock()

    # --- memory ------------------------------------------------------------------------------
    def clock(self):
        t = datetime.datetime.now() + self.offset
        return [t.year - 2000, t.month - 1, t.day - 1, t.hour, t.minute, t.second]

    def bit(self, offset, index, on):
        mask = 1 << index
        self.ram[offset] = (self.ram[offset] | mask) if on else (self.ram[offset] & ~mask)

    def pbit(self, vector, partition, on):
        if 1 <= partition <= PARTITIONS:
            self.bit(PARTITION_VECTORS + vector, partition - 1, on)

    def add_event(self, record):
        index = self.ram[EVENT_INDEX] | self.ram[EVENT_INDEX + 1] << 8
        at = JOURNAL + 16 * (index % 256)
        self.ram[at:at + 16] = bytes(record[:16]).ljust(16, b'\0')
        index = (index + 1) & 0x7FFF
        self.ram[EVENT_INDEX:EVENT_INDEX + 2] = bytes([index & 0xFF, index >> 8])
        log('event #%d code %d %s' % (index - 1, record[4], 'new' if record[3] & 0x80 else 'restore'))

    def event(self, code, new=True, address=0, partition=1, extra=b''):
        yy, mo, dd, hh, mi, ss = self.clock()     # packed as Core.Events.DateTimeConverter reads it
        r = bytearray(16)
        r[0:4] = [mo | (yy % 10) << 4, (hh & 0x1F) >> 2 | (dd & 0x1F) << 3, mi & 0x3F | (hh & 3) << 6, ss]
        r[3] |= 0x80 if new else 0
        p = max(partition, 1) - 1
        r[4:10] = [code, (address >> 8) & 0x0F, address & 0xFF, self.node << 1 | (p >> 8 & 1), p & 0xFF, self.TYPE_BYTE]
        r[10:10 + len(extra)] = extra
        self.add_event(r)

    # --- trails (stdin and cmd 33) --------------------------------------------------------------
    def trail(self, n, what, partition=None):
        if not 1 <= n <= TRAILS:
            return log('no trail %d (1..%d)' % (n, TRAILS))
        if partition:
            self.trail_partition[n] = partition
        p = self.trail_partition.get(n, 1)
        if what in ('alarm', 'fire'):
            self.bit(TRAIL_VECTOR + (0 if what == 'alarm' else 1), n - 1, True)
            self.pbit(V_BREAK, p, True)
            on_guard = self.ram[PARTITION_VECTORS + V_ON_GUARD] >> (p - 1) & 1
            self.pbit(V_FIRE if what == 'fire' else V_GUARD_ALARM, p, what == 'fire' or on_guard)
            self.event(EV_ALARM if what == 'alarm' else EV_FIRE, True, TRAIL_ID + n, p)
        else:  # restore / alarm reset: a trail in fire reports its fire's restore (Сброс пожара)
            fire = self.ram[TRAIL_VECTOR + 1] >> (n - 1) & 1
            for v in range(4):
                self.bit(TRAIL_VECTOR + v, n - 1, False)
            self.pbit(V_BREAK, p, False)
            self.pbit(V_GUARD_ALARM, p, False)
            if fire:
                self.pbit(V_FIRE, p, False)
            self.event(EV_FIRE if fire else EV_ALARM, False, TRAIL_ID + n, p)

    # --- commands ------------------------------------------------------------------------------
    def handle(self, cmd, p):
        with self.lock:
            self.ram[CLOCK:CLOCK + 6] = bytes(self.clock())
            if cmd == 9:                                   # read [off 3][size-1], top bit = ROM
                mem, off, size = self.memory(p)
                return bytes(p[:4]) + bytes(mem[off:off + p[3] + 1])
            if cmd == 10:                                  # write [off 3][data]
                mem, off, _ = self.memory(p)
                mem[off:off + len(p) - 3] = p[3:]
                if mem is self.ram and off <= CLOCK + 5 and off + len(p) - 3 > CLOCK:
                    self.set_clock(self.ram[CLOCK:CLOCK + 6])
                return bytes(p[:3]) + b'\0'
            if cmd == 14 and len(p) >= 6:                  # time sync [yy-2000, mo-1, d-1, h, m, s]
                self.set_clock(p[:6])
            elif cmd == 2 and len(p) >= 16:                # an event record to keep (programming done)
                self.add_event(p[:16])
            elif cmd == 32 and p:
                return self.guard(p)
            elif cmd == 35 and p:
                return self.relays(p)
            elif cmd == 33 and len(p) >= 4:
                self.manage(p[0], p[1], p[2] | p[3] << 8)
            elif cmd == 8:
                log('reset')
            elif cmd == 13:
                log('wink')
            elif cmd not in (3, 11, 12, 36, 47):
                log('command %d not known, acknowledged' % cmd)
            return b'\0'

    def memory(self, p):
        off = (p[0] & 0x7F) << 16 | p[1] << 8 | p[2]
        return (self.rom if p[0] & 0x80 else self.ram), off, None

    def set_clock(self, c):
        try:
            t = datetime.datetime(2000 + c[0], c[1] + 1, c[2] + 1, c[3], c[4], c[5])
            self.offset = t - datetime.datetime.now()
            log('clock set to %s' % t)
        except ValueError:
            log('bad clock %s' % list(c))

    @staticmethod
    def items(p, size):
        """Engine ManagmentCommand.GetArray: [hdr][items][user lo, hi][password] if hdr bit 7."""
        hdr, body, user = p[0], bytes(p[1:]), 0
        if hdr & 0x80:
            tail = 2 + (hdr >> 4 & 7)
            body, user = body[:-tail], body[-tail] | body[-tail + 1] << 8
        nums = [int.from_bytes(body[i:i + size], 'little') for i in range(0, len(body) - size + 1, size)]
        return hdr & 0x0F, nums, user

    def guard(self, p):          # cmd 32: type 0 on, 1 off, 2 reset fire/break, 3 re-guard, 4 forced off, 5 state
        kind, parts, user = self.items(p, 2)
        if any(not 1 <= n <= PARTITIONS for n in parts):
            return bytes([0x20 | kind, 0])
        for n in parts:
            if kind in (0, 3):
                self.pbit(V_ON_GUARD, n, True)
            if kind in (1, 4):
                self.pbit(V_ON_GUARD, n, False)
            if kind in (1, 2, 3, 4):
                for v in (V_GUARD_ALARM, V_FIRE, V_FIRE_ATTENTION):
                    self.pbit(v, n, False)
            if kind in EV_GUARD:
                self.event(EV_GUARD[kind], True, user, n)
        return bytes([kind, max(len(parts) - 1, 0)])

    def relays(self, p):         # cmd 35: type 0 off, 1 on, 2 all off, 3 all on
        kind, groups, user = self.items(p, 1)
        if kind in (2, 3):
            groups = list(range(1, RELAY_GROUPS + 1))
        if kind > 3 or any(not 1 <= g <= RELAY_GROUPS for g in groups):
            return bytes([0x20 | kind, 0])
        for g in groups:
            self.bit(RELAYS, g - 1, kind & 1)
            self.event(EV_RELAY, bool(kind & 1), user, g)
        return bytes([kind, max(len(groups) - 1, 0)])

    def manage(self, kind, par, table_id):   # cmd 33: 0 bypass (par 0 on, 1 off), 2 testing, 4 alarm reset
        n = table_id - TRAIL_ID
        p = self.trail_partition.get(n, 1)
        if kind == 0:
            if 1 <= n <= TRAILS:
                self.bit(BYPASS, n - 1, par == 0)
            self.event(EV_BYPASS, par == 0, table_id, p)
        elif kind == 2:
            if 1 <= n <= TRAILS:
                self.bit(TESTING, n - 1, True)
            self.event(EV_TESTING, True, table_id, p)
        elif kind == 4 and 1 <= n <= TRAILS:
            self.trail(n, 'restore')

    def console(self, words):
        with self.lock:
            a = [int(w, 0) for w in words[1:]]
            if words[0] in ('alarm', 'fire', 'restore') and a:
                self.trail(a[0], words[0], a[1] if len(a) > 1 else None)
            elif words[0] == 'event' and a:
                self.event(a[0], True, a[1] if len(a) > 1 else 0, a[2] if len(a) > 2 else 1)
            elif words[0] == 'state':
                r = self.ram
                log('clock %s events %d trails %s bypass %02x relays %02x partitions %s' % (
                    self.clock(), r[EVENT_INDEX] | r[EVENT_INDEX + 1] << 8, r[3:7].hex(), r[BYPASS],
                    r[RELAYS], r[PARTITION_VECTORS:PARTITION_VECTORS + 13].hex()))
            else:
                log(__doc__.split('Standard input')[1].strip())


class Station(Device):
    """An ОС Стрелец-Мониторинг on the same line: memory of its own, its table in ROM from 0."""
    TYPE_BYTE, FIRMWARE = 0x3B, 0x00      # type 27 | subtype 1 << 5, firmware 0


def log(text):
    print('[mshs4] ' + text, file=sys.stderr, flush=True)


def serve(devs, fd, verbose, socat):
    buf, last = bytearray(), time.time()
    while socat.poll() is None:
        if select.select([fd], [], [], 0.5)[0]:
            try:
                buf += os.read(fd, 4096)
            except OSError:
                time.sleep(0.1)
                continue
            last = time.time()
        elif buf and time.time() - last > 0.5:
            buf.clear()                                     # a part frame nobody finishes
        while True:
            start = buf.find(0x2A)
            if start < 0:
                buf.clear()
            del buf[:max(start, 0)]
            if len(buf) < 5 or len(buf) < 7 + (buf[4] & 0x7F):
                break
            n = 5 + (buf[4] & 0x7F)
            frame = bytes(buf[:n + 2])
            if crc16(frame[:n]) != frame[n] << 8 | frame[n + 1]:
                del buf[:1]
                continue
            del buf[:n + 2]
            dev = devs.get(frame[1])
            if frame[4] & 0x80 or not dev:                  # a reply (echo) or a node nobody is
                continue
            try:
                data = dev.handle(frame[3], frame[5:n])
            except (IndexError, ValueError) as e:
                log('command %d %s: %s' % (frame[3], frame[5:n].hex(' '), e))
                continue
            seq = frame[2] & 0xC0                           # the reply goes back to the sender (src)
            reply = bytes([0x2A, frame[2], dev.node | seq, frame[3], 0x80 | len(data)]) + data
            reply += crc16(reply).to_bytes(2, 'big')
            os.write(fd, reply)
            if verbose:
                log('> %s\n          < %s' % (frame.hex(' '), reply.hex(' ')))


def main():
    ap = argparse.ArgumentParser(description=__doc__.split('\n')[0])
    ap.add_argument('--link', default='/dev/ttyS40', help='port name the programs open (default /dev/ttyS40)')
    ap.add_argument('--node', type=int, default=1, help='node address (default 1)')
    ap.add_argument('--stations', default='2', help='nodes of ОС Стрелец-Мониторинг stations (default 2)')
    ap.add_argument('--skew', type=float, default=0, help='clock offset from the host clock, in seconds')
    ap.add_argument('--verbose', '-v', action='store_true', help='log every frame')
    args = ap.parse_args()
    if not shutil.which('socat'):
        sys.exit('socat is needed: apt-get install -y socat')
    if os.path.lexists(args.link):
        if not os.path.islink(args.link):
            sys.exit('%s exists and is not a link' % args.link)
        os.unlink(args.link)
    own = os.path.join(tempfile.mkdtemp(prefix='mshs4-'), 'mshs4')
    socat = subprocess.Popen(['socat', '-d', '-d', 'pty,raw,echo=0,link=' + own,
                              'pty,raw,echo=0,link=' + args.link], stderr=subprocess.DEVNULL,
                             preexec_fn=lambda: ctypes.CDLL(None).prctl(1, signal.SIGTERM))  # ends with us

    def stop(*_):
        socat.terminate()
        socat.wait()
        for path in (own, args.link):
            if os.path.islink(path):
                os.unlink(path)
        os.rmdir(os.path.dirname(own))
        os._exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    for _ in range(100):
        if os.path.exists(own) and os.path.exists(args.link):
            break
        time.sleep(0.05)
    else:
        stop()
    fd = os.open(own, os.O_RDWR | os.O_NOCTTY)
    dev = Device(args.node, args.skew)
    devs = {n: Station(n, args.skew) for n in map(int, filter(None, args.stations.split(',')))}
    devs[args.node] = dev
    log('МШС4 at node %d, stations at %s on %s (-> %s)' % (
        args.node, sorted(set(devs) - {args.node}), args.link, os.path.realpath(args.link)))

    def console():
        for line in sys.stdin:
            if line.split():
                try:
                    dev.console(line.split())
                except ValueError:
                    log('numbers expected')
    threading.Thread(target=console, daemon=True).start()
    serve(devs, fd, args.verbose, socat)
    log('socat ended')
    stop()


if __name__ == '__main__':
    main()
