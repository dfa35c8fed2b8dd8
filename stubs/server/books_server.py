#!/usr/bin/env python3
"""Stand-in for the maker's server (books.example): serves data.txt, win_update/update.xml and
any other file from a folder. The program reaches it as its HTTP proxy (http_proxy pointing at
this server), so the addresses in the code stay as they are.

Usage: books_server.py FOLDER PORT"""
import http.server
import os
import sys
import urllib.parse

root = os.path.realpath(sys.argv[1])


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        # A proxy request names the whole address; only its path picks the file.
        path = urllib.parse.urlsplit(self.path.strip()).path.lstrip("/")
        file = os.path.realpath(os.path.join(root, path))
        if not file.startswith(root + os.sep) or not os.path.isfile(file):
            self.send_error(404)
            return
        with open(file, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Handler).serve_forever()
