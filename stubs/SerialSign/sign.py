# Stand-in for the serial LED sign: reads the byte stream from the given tty and prints each
# message built by GlobalParams.DisplayCounter: ESC, address digit (sign - 1 + '0'), mode, font,
# brightness, then colour byte + character for each text character, then CR.
import sys


def show(msg):
    if len(msg) < 4:
        print("sign ?: short message %r" % msg)
        return
    sign = ord(msg[0]) - ord("0") + 1
    mode, font, bright = msg[1], msg[2], msg[3]
    body = msg[4:]
    colour = body[0] if body else "?"
    text = body[1::2]
    print("sign %d: %s (colour %s, mode %s, font %s, brightness %s)" % (sign, text, colour, mode, font, bright))


def main():
    buf = None
    with open(sys.argv[1], "rb", buffering=0) as tty:
        while True:
            b = tty.read(1)
            if not b:
                break
            c = chr(b[0])
            if c == "\x1b":
                buf = ""
            elif buf is None:
                continue
            elif c == "\r":
                show(buf)
                buf = None
            else:
                buf += c


if __name__ == "__main__":
    try:
        main()
    except (OSError, KeyboardInterrupt):
        pass
