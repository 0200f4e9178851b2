#!/usr/bin/env python3
"""Stand-in for SQL Server: a small TDS server on 127.0.0.1 for the project's log writes.

It takes any login, in clear text, and runs only the stored procedures that the code calls,
keeping their rows in memory and printing each row that it stores or changes as one line.
An unknown procedure or parameter gets a SQL error, as SQL Server would answer.
Usage: python3 stubs/sqlserver.py [PORT]   (default 14330)
"""
import datetime, json, socketserver, struct, sys, threading

PROCEDURES = {
    "sp_tpa_insertservicelog": ["@RequestUri", "@RequestMessage"],
    "sp_updatelogs": ["@Id", "@ResMessage"],
    "usp_insertservicelog_v1": ["@RequestUri", "@RequestMessage", "@RequestDateTime",
                                "@ResponseMessage", "@ResponseDateTime"],
    "usp_insert_xref_missingvalues": ["@tblName", "@keyName", "@desc", "@Catgry"],
}
tables = {"ServiceLog": {}, "ServiceLog_v1": [], "xRef_MissingValues": []}
lock = threading.Lock()


class SqlError(Exception):
    def __init__(self, number, message):
        super().__init__(message)
        self.number = number


def show(table, row):
    print(table, json.dumps(row, default=str), flush=True)


def run(name, params):
    """Runs one procedure; returns its return value."""
    key = name.split(".")[-1].strip("[]").lower()
    if key not in PROCEDURES:
        raise SqlError(2812, "Could not find stored procedure '%s'." % name)
    declared = {p.lower(): p for p in PROCEDURES[key]}
    args = {}
    for pname, value in params:
        if pname.lower() not in declared:
            raise SqlError(8145, "%s is not a parameter for procedure %s." % (pname, name))
        args[declared[pname.lower()][1:]] = value
    for p in PROCEDURES[key]:
        if p[1:] not in args:
            raise SqlError(201, "Procedure or function '%s' expects parameter '%s', which was not supplied." % (name, p))
    with lock:
        if key == "sp_tpa_insertservicelog":
            row = dict(Id=len(tables["ServiceLog"]) + 1, **args, ResMessage=None)
            tables["ServiceLog"][row["Id"]] = row
            show("ServiceLog", row)
            return row["Id"]
        if key == "sp_updatelogs":
            row = tables["ServiceLog"].get(args["Id"])
            if row is not None:
                row["ResMessage"] = args["ResMessage"]
                show("ServiceLog", row)
            return 0
        table = "ServiceLog_v1" if key == "usp_insertservicelog_v1" else "xRef_MissingValues"
        tables[table].append(args)
        show(table, args)
        return 0


class Reader:
    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, n):
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def unpack(self, fmt):
        return struct.unpack("<" + fmt, self.take(struct.calcsize("<" + fmt)))[0]

    def text(self, chars):
        return self.take(2 * chars).decode("utf-16-le")

    def value(self):
        """One parameter's TYPE_INFO and value."""
        kind = self.unpack("B")
        if kind == 0xE7:  # NVARCHAR
            maxlen = self.unpack("H")
            self.take(5)  # collation
            if maxlen == 0xFFFF:  # PLP
                if self.unpack("Q") == 0xFFFFFFFFFFFFFFFF:
                    return None
                data = b""
                while True:
                    size = self.unpack("I")
                    if size == 0:
                        return data.decode("utf-16-le")
                    data += self.take(size)
            size = self.unpack("H")
            return None if size == 0xFFFF else self.take(size).decode("utf-16-le")
        if kind in (0x26, 0x6F):  # INTN, DATETIMN
            self.take(1)
            size = self.unpack("B")
            if size == 0:
                return None
            if kind == 0x26:
                return int.from_bytes(self.take(size), "little", signed=True)
            days, ticks = self.unpack("i"), self.unpack("I")
            return (datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, milliseconds=ticks * 10 / 3)).isoformat(" ")
        raise SqlError(206, "Operand type 0x%02X is not supported." % kind)


def b_varchar(s):
    return struct.pack("<B", len(s)) + s.encode("utf-16-le")


def envchange(kind, new, old):
    body = struct.pack("<B", kind) + new + old
    return struct.pack("<BH", 0xE3, len(body)) + body


def error_token(number, message):
    body = (struct.pack("<iBBH", number, 1, 16, len(message)) + message.encode("utf-16-le")
            + b_varchar("stubs") + b_varchar("") + struct.pack("<i", 1))
    return struct.pack("<BH", 0xAA, len(body)) + body


class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        data, kind = b"", None
        while True:
            header = self.recv(8)
            if header is None:
                return None, None
            kind, status, length = struct.unpack(">BBH", header[:4])
            data += self.recv(length - 8)
            if status & 1:
                return kind, data

    def recv(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, payload):
        size = 4096 - 8
        for i in range(0, max(len(payload), 1), size):
            part = payload[i:i + size]
            last = 1 if i + size >= len(payload) else 0
            self.request.sendall(struct.pack(">BBHHBB", 0x04, last, len(part) + 8, 0, 1, 0) + part)

    def handle(self):
        while True:
            kind, data = self.read_message()
            if kind is None:
                return
            if kind == 0x12:  # PRELOGIN: VERSION, ENCRYPTION (not supported), end
                self.send(bytes([0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF])
                          + bytes([16, 0, 0, 0, 0, 0]) + bytes([0x02]))
            elif kind == 0x10:  # LOGIN7
                ack = struct.pack("<B", 1) + bytes([0x74, 0, 0, 4]) + b_varchar("stubs") + bytes([16, 0, 0, 0])
                self.send(envchange(1, b_varchar("master"), b_varchar("master"))
                          + envchange(7, bytes([5, 0x09, 0x04, 0xD0, 0x00, 0x34]), bytes([0]))
                          + envchange(4, b_varchar("4096"), b_varchar("4096"))
                          + struct.pack("<BH", 0xAD, len(ack)) + ack
                          + struct.pack("<BHHQ", 0xFD, 0, 0, 0))
            elif kind == 0x03:  # RPC
                self.send(self.rpc(data))
            else:
                self.send(error_token(40000, "Only stored-procedure calls are served here.")
                          + struct.pack("<BHHQ", 0xFD, 2, 0, 0))

    def rpc(self, data):
        r = Reader(data)
        r.take(r.unpack("I") - 4)  # ALL_HEADERS
        name = r.text(r.unpack("H"))
        r.take(2)  # option flags
        try:
            params = []
            while r.pos < len(data):
                pname = r.text(r.unpack("B"))
                r.take(1)  # status
                params.append((pname, r.value()))
            status = run(name, params)
            return struct.pack("<Bi", 0x79, status) + struct.pack("<BHHQ", 0xFE, 0, 0xE0, 1)
        except SqlError as e:
            return error_token(e.number, str(e)) + struct.pack("<BHHQ", 0xFE, 2, 0xE0, 0)


class Server(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 14330
    with Server(("127.0.0.1", port), Handler) as server:
        print("SQL Server stand-in listening on 127.0.0.1:%d" % port, flush=True)
        server.serve_forever()
