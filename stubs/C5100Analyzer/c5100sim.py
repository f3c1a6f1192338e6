#!/usr/bin/env python3
"""Stand-in for the C5100 battery analyzer (a device these machines don't have).

It speaks the analyzer's serial protocol (the one Evdarex.C5100.Communication talks) on the
device end of a pseudo-terminal pair: start.sh beside it makes the pair with socat and links the
program's end where Mono's SerialPort.GetPortNames() lists it. It keeps its own state (strings,
clock, sound, event logging, print mode, printer, C-codes, Q-codes, display, one station) and runs a
test, charge, discharge or cycle over a few seconds on the battery it holds.

Lines typed on standard input:
  insert CAPACITY_MAH CHARGE_PCT   put a battery in (its real capacity and state of charge)
  remove                           take the battery out
  printer ok|off|offline|paperout  set what the receipt printer reports
  state                            show the station
"""
import argparse, os, select, sys, termios, time, tty

ESC, ACK, NAK, STX, LF = 0x1B, 0x06, 0x15, 0x02, 0x0A
CEDILLA = '\xb8'  # a comma inside an analyzer string travels as 0xB8

# The numbers of the BL's enums (Evdarex.BatteryStore.BL/src/DeviceEnums.cs) and keys (Evdarex.C5100.Communication/src/C5100KeyCommand.cs).
ST_EMPTY_ADAPTER, ST_READY, ST_BATTERY_TO_TEST = 3, 4, 5                  # StationStates
S_IDLE, S_RUNNING, S_COMPLETE_OK, S_INTERRUPT, S_TEST_COMPLETE = 0, 1, 4, 7, 8  # C5StationStatus
E_QSMS_FORMAT = -2                                                         # ErrorCodes
K_ENTER, K_UP, K_DOWN = 0, 5, 4
# key -> (name, phases); a phase is charge, discharge or test
METHODS = {1: ('TEST', ['test']), 2: ('CHARGE', ['charge']), 3: ('CYCLE', ['charge', 'discharge', 'charge']),
           6: ('DISCHARGE', ['discharge']), 7: ('OHM TEST', ['test']), 8: ('PROFILE CHARGE', ['charge']),
           9: ('PROFILE TEST', ['test'])}
RESULT_TEXT = {1: 'GOOD BATTERY', 2: 'LOW BATTERY', 3: 'POOR BATTERY', 4: 'LOW CHARGE'}
PRINTER = {'ok': 0x18, 'off': 0x00, 'offline': 0x10, 'paperout': 0x1A}  # 0x10 found, 0x08 online, 0x02 paper out


def crc8(data):
    """CRC-8 as Evdarex.C5100.Communication/src/CRC8.cs: poly 0x8D, MSB first, init 0, final XOR 0xFF."""
    crc = 0
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = ((crc << 1) ^ 0x8D) & 0xFF if crc & 0x80 else (crc << 1) & 0xFF
    return crc ^ 0xFF


def frame(lead, code, fields=()):
    """lead, code as 2 hex digits, each field followed by a comma, then the CRC of all that and LF."""
    body = bytes([lead]) + b'%02X,' % code + b''.join(str(f).encode('latin-1') + b',' for f in fields)
    return body + b'%02X\n' % crc8(body)


def ccode_ok(f):
    """A C-code as stored: the 04 fields after station and slot (03 reads them back in that order)."""
    try:
        return f[0][0] in '1234' and len(f) == (16 if f[0][0] in '34' else 19) and int(f[1]) > 0 and int(f[2]) > 0
    except (ValueError, IndexError):
        return False


class Analyzer:
    def __init__(self, a):
        self.a = a
        self.out = None
        self.pending = []            # events to send after the next reply (the host flushes input when it sends)
        self.last_rx = time.time()
        self.fw, self.boot = a.fw, a.boot
        self.strings = [a.serial, a.id] + [''] * 9
        self.clock_offset = 0.0
        self.sound = self.event_logging = self.debug = 0
        self.print_mode, self.printer = 1, PRINTER['ok']
        universal = ['40', '01', '02000', '100', '100', '00', '00', '50', '4100', '4200', '05', '3000', '80', '2',
                     'UNIVERSAL', '0A']
        self.ccodes = {i: list(universal) for i in list(range(1, 9)) + [11]}
        self.active = 1
        self.qcodes = {(1, 1): ['QS-0001', 'Generic', 'Li-Ion 1S 2000', '28', '1', '7D0', '64', '64', '1068', '5',
                                '3E8', '3E8', '0', 'C8', 'FE', '0', '0', '5', '0']}
        self.battery = None          # [capacity mAh, charge %]
        if a.battery:
            self.battery = [float(x) for x in a.battery.split(',')]
        self.run = None              # the running test
        self.result = None           # (capacity mAh, key, result) of the last test
        self.samples = []            # (mV, mA) of the last run, for the profile data
        self.charge_log = [0, 0, 0]  # the last charge: charges in its run, mAh put in, seconds
        self.freq = 1000             # the impedance measuring frequency (Hz)
        self.counts = [0, 0, 0, 0]   # program, step, charge count, discharge count
        self.capacity = 0
        self.status = S_IDLE
        self.state_display()

    # ---- station ----
    def state(self):
        if self.battery is None:
            return ST_EMPTY_ADAPTER
        return ST_BATTERY_TO_TEST if self.run or self.status in (S_COMPLETE_OK, S_TEST_COMPLETE) else ST_READY

    def state_display(self):
        self.display = ('READY', 'PRESS TEST KEY') if self.battery else ('INSERT BATTERY', 'C-CODE %02d' % self.active)

    def rating(self):
        """Rated mAh and target % of the active C-code (40: the Q-code downloaded at 1,21)."""
        if self.active == 40:
            q = self.qcodes.get((1, 21))
            return (int(q[5], 16), 80) if q else (0, 80)
        c = self.ccodes[self.active]
        return int(c[2]), int(c[-4])

    def start(self, key):
        name, phases = METHODS[key]
        self.run = {'key': key, 'name': name, 'phases': list(phases), 'i': -1}
        self.result, self.samples = None, []
        self.counts = [int(self.ccodes[self.active][-3]) if self.active != 40 else 0, 0, 0, 0]
        self.capacity, self.status = 0, S_RUNNING
        self.next_phase()
        say('%s started on %.0f mAh battery at %.0f%% charge' % (name, self.battery[0], self.battery[1]))

    def next_phase(self):
        r = self.run
        r['i'] += 1
        phase = r['phases'][r['i']]
        cap, charge = self.battery
        frac = {'charge': (100 - charge) / 100, 'discharge': charge / 100, 'test': 1.0}[phase]
        r['start'], r['end'], r['from'] = time.time(), time.time() + max(1.0, self.a.phase_seconds * frac), charge
        if phase == 'charge':
            self.counts[2] += 1
        elif phase == 'discharge':
            self.counts[3] += 1
        self.counts[1] = r['i'] + 1
        self.pending.append(frame(STX, 0x3D, [1, self.counts[1]]))   # report event: step started

    def tick(self):
        r = self.run
        if not r:
            return
        now = time.time()
        phase = r['phases'][r['i']]
        f = min(1.0, (now - r['start']) / (r['end'] - r['start']))
        cap = self.battery[0]
        if phase == 'charge':
            self.battery[1] = r['from'] + (100 - r['from']) * f
            self.charge_log = [self.counts[2], int(cap * (self.battery[1] - r['from']) / 100), int(now - r['start'])]
            if len(r['phases']) == 1:   # a charge counts what it puts in; a cycle shows what it took out
                self.capacity = self.charge_log[1]
        elif phase == 'discharge':
            self.battery[1] = r['from'] * (1 - f)
            self.capacity = int(cap * (r['from'] - self.battery[1]) / 100)
        else:
            self.capacity = int(cap * f)
        self.samples.append((int(3000 + 12 * self.battery[1]), {'charge': 1000, 'discharge': -1000, 'test': 0}[phase]))
        self.display = ({'charge': 'CHARGING', 'discharge': 'DISCHARGING', 'test': 'TESTING'}[phase], 'STEP %d %5d MAH' % (self.counts[1], self.capacity))
        if f < 1.0:
            return
        if r['i'] + 1 < len(r['phases']):
            self.next_phase()
        else:
            self.finish()

    def finish(self):
        key, (cap, charge) = self.run['key'], self.battery
        rating, target = self.rating()
        # a discharge or cycle measures what it takes out; a test estimates the battery's capacity
        health = 100 * (self.capacity if key in (3, 6) else cap) / rating if rating else 0
        if key in (2, 8):
            result = 1
        elif key in (1, 7, 9) and charge < 30:
            result = 4
        else:
            result = 1 if health >= target else 2 if health >= target / 2 else 3
        self.result, self.run, self.status = (self.capacity, key, result), None, S_COMPLETE_OK
        self.display = ('LOW CHARGE' if result == 4 else 'FINISHED', 'PRESS ENTER')
        self.pending.append(frame(STX, 0x67, [rating, key, min(result, 4)]))   # test complete (the BL keeps [1] as the rating)
        say('finished: %s, %d mAh (%.0f%% of %d mAh)' % (self.result_text(), self.capacity, health, rating))
        if self.print_mode == 2:
            self.print_receipt()

    def result_text(self):
        if not self.result:
            return 'NO RESULT'
        return 'CHARGE DONE' if self.result[1] in (2, 8) else RESULT_TEXT[self.result[2]]

    def abort(self, why):
        self.run, self.status = None, S_INTERRUPT
        self.display = ('PROCESSING CANCELLED', why)
        say('test stopped: ' + why)

    def press(self, key):
        if key in METHODS:
            if self.battery is None or self.run or (self.active == 40 and not self.qcode_ok()):
                return False
            self.start(key)
        elif key == K_ENTER and self.status == S_COMPLETE_OK:
            self.status = S_TEST_COMPLETE
            self.display = (self.result_text(), 'REMOVE BATTERY')
        return True

    def qcode_ok(self):
        q = self.qcodes.get((1, 21))
        try:
            return q is not None and int(q[3], 16) // 10 in (1, 2, 3, 4) and int(q[4], 16) > 0 and int(q[5], 16) > 0
        except ValueError:
            return False

    def insert(self, cap, charge):
        if self.battery is not None:
            return say('a battery is already in')
        self.battery, self.status = [cap, charge], S_IDLE
        self.state_display()
        say('battery in: %.0f mAh, %.0f%% charge' % (cap, charge))

    def remove(self):
        if self.battery is None:
            return say('no battery in')
        self.battery = None
        if self.run:
            self.abort('BATTERY NOT DETECTED')
        else:
            self.status = S_IDLE
            self.state_display()
        say('battery out')

    def print_receipt(self):
        s = [x.replace(CEDILLA, ',') for x in self.strings]
        clock = time.strftime('%Y-%m-%d %H:%M', time.localtime(time.time() + self.clock_offset))
        lines = ['---------- C5100 receipt ----------'] + [x for x in s[2:9] if x.strip()]
        lines += [clock, 'Analyzer %s  ID %s' % (s[0], s[1])]
        if self.result:
            rating, _ = self.rating()
            lines += ['%s: %s' % (METHODS[self.result[1]][0], self.result_text()),
                      'Capacity %d mAh of %d mAh rated' % (self.result[0], rating)]
        lines += [x for x in s[9:11] if x.strip()] + ['-' * 35]
        print('\n'.join(lines), flush=True)

    # ---- commands ----
    def handle(self, code, f):
        """Reply fields for an ACK, or None for a NAK."""
        n = lambda i: int(f[i])
        if code == 0x00:                                    # debug messages: turning them on while on is refused
            if self.debug and n(0):
                return None
            self.debug = n(0); return []
        if code in (0x14, 0x4F, 0xD7):
            return []
        if code == 0x1C:                                    # firmware download (the C5FD stand-in sends it)
            self.fw = self.a.fw_download; return []
        if code == 0x69:
            self.sound = int(f[0], 16); return []
        if code == 0x58:
            self.event_logging = int(f[0], 16); return []
        if code == 0x24:
            return [self.boot, self.fw]
        if code == 0x0A:
            t = time.mktime(time.strptime(' '.join(f[:6]), '%Y %m %d %H %M %S'))
            self.clock_offset = t - time.time(); return []
        if code == 0x62:
            i = n(0)
            return [self.strings[i]] if i < len(self.strings) else None
        if code == 0x63:
            i = n(0)
            if i >= len(self.strings):
                return None
            self.strings[i] = ','.join(f[1:]); return []
        if code == 0x03:
            c = self.ccodes.get(n(1))
            return c[:-2] + [c[-2].rstrip('_').replace(',', ' '), c[-1]] if c else None
        if code == 0x04:
            i, rest = n(1), f[2:]
            split = 17 if rest and rest[0][:1] in '12' else 14
            c = rest[:split] + [','.join(rest[split:-1]), rest[-1]] if len(rest) > split else []
            if not ccode_ok(c) or not (1 <= i <= 11):
                return None
            self.ccodes[i] = c; return []
        if code == 0x27:
            c = self.ccodes.get(n(1))
            return [c[-2].rstrip('_')] if c else None
        if code == 0x07:
            i = n(1)
            if (i not in self.ccodes and i != 40) or self.run:
                return None
            self.active = i
            if i == 40 and not self.qcode_ok():
                self.pending.append(frame(STX, 0x3D, [1, E_QSMS_FORMAT]))
            if not self.battery:
                self.state_display()
            return []
        if code == 0x08:
            return ['%02d' % self.active]
        if code == 0x0B:
            return []                                       # on_line sends the display lines after it
        if code == 0x09:
            # the capacity measured so far in thousandths of a percent of the rating: the BL shows a cycle's as that / 1000 %
            rating = self.rating()[0]
            return self.counts + [100000 * self.capacity // rating if rating else 0, self.state(), self.status]
        if code == 0x3C:
            return [1] + self.counts + [self.capacity]
        if code == 0x15:
            return [1 if self.battery and not self.run else 0]
        if code == 0x16:
            return [1 if self.battery else 0]
        if code == 0x17:
            return [len(self.ccodes)]
        if code == 0x18:
            return [1]
        if code == 0x06:
            return [] if self.press(n(1)) else None
        if code in (0x21, 0x22):
            self.run, self.result, self.status = None, None, S_IDLE
            self.state_display(); return []
        if code in (0x4B, 0x4C):
            if self.status == S_COMPLETE_OK:
                self.press(K_ENTER)
            return []
        if code in (0x4D, 0x4E):
            if not self.run:
                return None
            if code == 0x4E:
                del self.run['phases'][self.run['i'] + 1:]
            self.run['end'] = self.run['start'] + 0.001
            return []
        if code == 0x65:
            self.print_mode = int(f[0], 16); return []
        if code == 0x66:
            return ['%02X' % self.printer, '00' if self.printer & 0x08 else '01']
        if code == 0x67:
            if self.printer != PRINTER['ok']:
                return None
            self.print_receipt(); return []
        if code == 0x6A:
            return list(self.result) if self.result else None   # no result (or a stale one): NAK
        if code == 0x6C:
            return [1, 500, 1500, 2, 1000, 3000, 3, 1500, 4500, 4, 2000, 6000]
        if code == 0x72:
            return [self.a.qcode_slots]
        if code == 0xDC:
            return self.qcodes.get((n(0), n(1)))
        if code == 0xDD:
            if len(f) != 21 or not (0 < n(1) < self.a.qcode_slots):
                return None
            [int(x, 16) for x in f[5:]]                    # the numbers are hex: a ValueError NAKs
            self.qcodes[(n(0), n(1))] = f[2:]; return []
        if code == 0xDB:
            self.qcodes.pop((n(0), n(1)), None); return []
        if code == 0xD2:                                    # initialize: a new profile's data
            self.samples, self.charge_log = [], [0, 0, 0]; return []
        if code == 0xFE:
            self.freq = n(0); return []
        if code == 0xD3:
            data = [x for s in self.samples[::4] for x in s][n(0):n(0) + 10]
            return data or None
        if code == 0xD4:
            r = int(40 + 4000 / max(self.battery[0], 1)) if self.battery else 0
            return [r, r // 4, self.freq]
        if code == 0xD5:
            return [int(36 * self.battery[1]) if self.battery else 0]
        if code == 0xD6:
            return self.charge_log
        return None                                         # not implemented: NAK

    def on_line(self, line):
        if len(line) < 6 or line[0] != ESC or line[-2:] != b'%02X' % crc8(line[:-2]):
            say('bad frame %r' % line, True)
            return self.send(frame(NAK, 0))
        code = int(line[1:3], 16)
        text = line[4:-2].decode('latin-1')
        f = text[:-1].split(',') if text else []
        try:
            reply = self.handle(code, f)
        except (ValueError, IndexError, KeyError, OverflowError):
            reply = None
        say('rx %s -> %s' % (line[:-2].decode('latin-1')[1:], 'NAK' if reply is None else 'ACK'), True)
        out = frame(ACK, code, reply) if reply is not None else frame(NAK, code)
        if code == 0x0B:   # the two display lines follow the ACK, without header
            out += ''.join(x + ',\n' for x in self.display).encode('latin-1')
        self.send(out + b''.join(self.pending))
        self.pending = []

    def send(self, data):
        os.write(self.out, data)

    def on_stdin(self, text):
        w = text.split()
        try:
            if w[:1] == ['insert']:
                self.insert(float(w[1]), float(w[2]) if len(w) > 2 else 100.0)
            elif w[:1] == ['remove']:
                self.remove()
            elif w[:1] == ['printer'] and w[1] in PRINTER:
                self.printer = PRINTER[w[1]]
            elif w[:1] == ['state']:
                say('state %d status %d battery %s display %s C-code %d print mode %d sound %d event logging %d' %
                    (self.state(), self.status, self.battery, self.display, self.active, self.print_mode, self.sound,
                     self.event_logging))
                say('firmware %s boot block %s strings %s Q-codes %s' % (self.fw, self.boot, [x.replace(CEDILLA, ',')
                    for x in self.strings], {i: q[0] for (_, i), q in sorted(self.qcodes.items())}))
            elif w:
                say('commands: insert CAPACITY_MAH CHARGE_PCT | remove | printer ok|off|offline|paperout | state')
        except (IndexError, ValueError):
            say('insert needs a capacity in mAh and a charge in %')


VERBOSE = False


def say(msg, verbose=False):
    if VERBOSE or not verbose:
        print('C5100: ' + msg, file=sys.stderr, flush=True)


def main():
    global VERBOSE
    p = argparse.ArgumentParser(description='Stand-in for the C5100 battery analyzer on a serial line.')
    p.add_argument('--port', required=True, help='device end of the pseudo-terminal pair')
    p.add_argument('--fw', default='0210', help='firmware version it reports (default 0210; an older one, '
                   'e.g. 0150, shows the program\'s upgrade prompt)')
    p.add_argument('--fw-download', default='0220', help='firmware version it reports after a firmware download')
    p.add_argument('--boot', default='0105', help='boot-block version it reports')
    p.add_argument('--serial', default='C5-000123', help='analyzer serial number')
    p.add_argument('--id', default='BENCH-1', help='equipment ID (analyzer user string)')
    p.add_argument('--battery', help='a battery in from the start: CAPACITY_MAH,CHARGE_PCT')
    p.add_argument('--phase-seconds', type=float, default=4.0, help='length of a full charge or discharge')
    p.add_argument('--qcode-slots', type=int, default=24)
    p.add_argument('-v', '--verbose', action='store_true', help='log every frame')
    a = p.parse_args()
    VERBOSE = a.verbose
    dev = Analyzer(a)
    fd = os.open(a.port, os.O_RDWR | os.O_NOCTTY)
    tty.setraw(fd, termios.TCSANOW)   # keeps what the program may have sent already
    dev.out = fd
    inputs, buf, typed = [fd], b'', b''
    try:
        os.fstat(0)
        inputs.append(0)
    except OSError:
        pass
    say('on %s, firmware %s, boot block %s, battery %s' % (a.port, a.fw, a.boot, dev.battery))
    while True:
        ready, _, _ = select.select(inputs, [], [], 0.1)
        if fd in ready:
            buf += os.read(fd, 4096)
            while b'\n' in buf:
                line, buf = buf.split(b'\n', 1)
                dev.last_rx = time.time()
                dev.on_line(line)
        if 0 in ready:
            data = os.read(0, 1024)
            if not data:
                inputs.remove(0)
            typed += data
            while b'\n' in typed:
                text, typed = typed.split(b'\n', 1)
                dev.on_stdin(text.decode('utf-8', 'replace'))
        dev.tick()
        if dev.pending and time.time() - dev.last_rx > 3:   # nobody polls: send the events on their own
            dev.send(b''.join(dev.pending))
            dev.pending = []


if __name__ == '__main__':
    main()
