#!/usr/bin/env python3
"""Stand-in for the lab's FTP image server (sendFTP uploads result images to /SRLIMAGE/2004/<folder>/).

Debian's pyftpdlib serving one folder on 127.0.0.1, with the login the program sends. Like the real server,
which has the image folders in place, it accepts an upload into a folder that does not exist yet by creating it.
Usage: server.py [--port 2121] [--root /var/tmp/outif/ftp] [--user FTP_USER] [--password FTP_PASSWORD]
"""
import argparse
import os

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class ImageHandler(FTPHandler):
    def ftp_STOR(self, file, mode="w"):
        os.makedirs(os.path.dirname(file), exist_ok=True)
        return super().ftp_STOR(file, mode)


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument("--port", type=int, default=2121)
    ap.add_argument("--root", default="/var/tmp/outif/ftp")
    ap.add_argument("--user", default="FTP_USER")
    ap.add_argument("--password", default="FTP_PASSWORD")
    a = ap.parse_args()
    os.makedirs(a.root, exist_ok=True)
    auth = DummyAuthorizer()
    auth.add_user(a.user, a.password, a.root, perm="elradfmw")
    ImageHandler.authorizer = auth
    ImageHandler.passive_ports = range(30000, 30100)
    server = FTPServer(("127.0.0.1", a.port), ImageHandler)
    print("FTP image stand-in ready on 127.0.0.1:%d (%s)" % (a.port, a.root), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
