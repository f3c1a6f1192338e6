#!/usr/bin/env python3
"""Stand-in for the profile-data upload server behind Settings.ProfileDataURL (the program's
FileTransfer.UploadFile): an HTTP server on 127.0.0.1 that stores each file sent to it, as
WebClient.UploadFile's multipart POST or as a PUT, in a folder under the last part of the URL path.

    upload_server.py --port PORT --dir FOLDER     (port 0: any free port; the port is printed first)
"""
import argparse
import http.server
import os
import urllib.parse


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0)))
        ctype = self.headers.get('Content-Type', '')
        if ctype.startswith('multipart/'):
            boundary = ctype.split('boundary=')[1].strip('"').encode()
            part = body.split(b'--' + boundary)[1]
            body = part.split(b'\r\n\r\n', 1)[1][:-2]
        name = os.path.basename(urllib.parse.unquote(urllib.parse.urlparse(self.path).path))
        code = 400 if not name else 200
        if name:
            with open(os.path.join(self.server.folder, name), 'wb') as f:
                f.write(body)
            print('received', name, len(body), 'bytes', flush=True)
        self.send_response(code)
        self.send_header('Content-Length', '0')
        self.end_headers()

    do_PUT = do_POST


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument('--port', type=int, default=0)
    ap.add_argument('--dir', required=True)
    args = ap.parse_args()
    os.makedirs(args.dir, exist_ok=True)
    server = http.server.ThreadingHTTPServer(('127.0.0.1', args.port), Handler)
    server.folder = args.dir
    print(server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
