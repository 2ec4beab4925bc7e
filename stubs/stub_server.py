#!/usr/bin/env python3
"""Stand-in web server for the services the dashboard calls on the internet, which cannot be
reached here: the weather service (weather_service.py) and the bug submission service
(bug_service.py). The dashboard reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT),
so the URLs in its code stay as they are; each request is routed by the host it names.

    python3 stubs/stub_server.py [PORT]      (default 8099)
"""
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

import bug_service
import weather_service

ROUTES = {"live.capescience.com": weather_service.handle, "bugs.dashboard.example": bug_service.handle}


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        route = ROUTES.get(urlsplit(self.path).hostname or self.headers.get("Host", "").split(":")[0])
        status, reply = route(body) if route else (404, b"")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8099
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
