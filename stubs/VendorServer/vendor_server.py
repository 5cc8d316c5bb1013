#!/usr/bin/env python3
"""Stand-in for the vendor's servers (www.vendor.example deploy area and the stat.example
WordPress XML-RPC endpoint), one HTTPS server for both host names.

GET  /deploy/app[/path]  -> the folder --deploy as HTML directory listings (all links on one
                            line, as some servers list them: <a href="2.3.0/">2.3.0/</a> ...)
                            and its files.
POST /xmlrpc.php         -> wp.uploadFile stores the file under --data/uploads,
                            wp.newPost stores the post under --data/posts/<id>.json;
                            both return new ids.
"""
import argparse
import html
import json
import os
import ssl
import threading
import urllib.parse
import xmlrpc.client
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

DEPLOY_PREFIX = "/deploy/app"
LOCK = threading.Lock()


def next_id(data_dir):
    """Ids count up over everything ever received; kept in a file so restarts go on counting."""
    path = os.path.join(data_dir, "last_id")
    with LOCK:
        last = int(open(path).read()) if os.path.exists(path) else 0
        with open(path, "w") as f:
            f.write(str(last + 1))
        return last + 1


def wp_upload_file(args, data_dir, host):
    blog_id, user, password, data = args
    uploads = os.path.join(data_dir, "uploads")
    os.makedirs(uploads, exist_ok=True)
    name = os.path.basename(data["name"])
    path = os.path.join(uploads, name)
    if os.path.exists(path) and not data.get("overwrite", False):
        root, ext = os.path.splitext(name)
        name = "%s-%d%s" % (root, next_id(data_dir), ext)
        path = os.path.join(uploads, name)
    bits = data["bits"]
    with open(path, "wb") as f:
        f.write(bits.data if isinstance(bits, xmlrpc.client.Binary) else bits)
    new_id = next_id(data_dir)
    print("uploaded %s (%d bytes) as id %d" % (name, os.path.getsize(path), new_id), flush=True)
    return {"id": str(new_id), "file": name, "url": "https://%s/uploads/%s" % (host, name),
            "type": data.get("type", "")}


def wp_new_post(args, data_dir, host):
    blog_id, user, password, content = args
    posts = os.path.join(data_dir, "posts")
    os.makedirs(posts, exist_ok=True)
    new_id = next_id(data_dir)
    with open(os.path.join(posts, "%d.json" % new_id), "w") as f:
        json.dump(content, f, indent=1)
    print("post %d: %s" % (new_id, content.get("post_title", "")), flush=True)
    return str(new_id)


METHODS = {"wp.uploadFile": wp_upload_file, "wp.newPost": wp_new_post}


class Handler(BaseHTTPRequestHandler):
    deploy_dir = None
    data_dir = None

    def send(self, code, body, ctype):
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = urllib.parse.unquote(urllib.parse.urlsplit(self.path).path)
        if path != DEPLOY_PREFIX and not path.startswith(DEPLOY_PREFIX + "/"):
            return self.send(404, b"Not found\n", "text/plain")
        rel = path[len(DEPLOY_PREFIX):].strip("/")
        local = os.path.realpath(os.path.join(self.deploy_dir, rel))
        if not (local + os.sep).startswith(os.path.realpath(self.deploy_dir) + os.sep):
            return self.send(404, b"Not found\n", "text/plain")
        if os.path.isdir(local):
            lines = ["<html><head><title>Index of %s</title></head><body>" % html.escape(path),
                     "<h1>Index of %s</h1>" % html.escape(path)]
            links = []
            for entry in sorted(os.listdir(local)):
                name = entry + "/" if os.path.isdir(os.path.join(local, entry)) else entry
                links.append('<a href="%s">%s</a>' % (urllib.parse.quote(name), html.escape(name)))
            lines.append(" ".join(links))
            lines.append("</body></html>")
            return self.send(200, ("\n".join(lines) + "\n").encode(), "text/html; charset=utf-8")
        if os.path.isfile(local):
            with open(local, "rb") as f:
                return self.send(200, f.read(), "application/octet-stream")
        return self.send(404, b"Not found\n", "text/plain")

    def do_POST(self):
        if urllib.parse.urlsplit(self.path).path != "/xmlrpc.php":
            return self.send(404, b"Not found\n", "text/plain")
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        try:
            args, method = xmlrpc.client.loads(body, use_builtin_types=False)
            if method not in METHODS:
                raise xmlrpc.client.Fault(-32601, "server error. requested method %s does not exist." % method)
            host = (self.headers.get("Host") or "stat.example").split(":")[0]
            reply = xmlrpc.client.dumps((METHODS[method](args, self.data_dir, host),), methodresponse=True)
        except xmlrpc.client.Fault as fault:
            reply = xmlrpc.client.dumps(fault, methodresponse=True)
        except Exception as ex:
            reply = xmlrpc.client.dumps(xmlrpc.client.Fault(500, repr(ex)), methodresponse=True)
        self.send(200, reply.encode(), "text/xml")


def main():
    p = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawDescriptionHelpFormatter)
    p.add_argument("--deploy", required=True, help="folder served at /deploy/app (version folders)")
    p.add_argument("--data", required=True, help="folder where received uploads and posts are stored")
    p.add_argument("--cert", required=True)
    p.add_argument("--key", required=True)
    p.add_argument("--bind", default="127.0.0.1")
    p.add_argument("--port", type=int, default=443)
    a = p.parse_args()
    os.makedirs(a.deploy, exist_ok=True)
    os.makedirs(a.data, exist_ok=True)
    Handler.deploy_dir, Handler.data_dir = a.deploy, a.data
    server = ThreadingHTTPServer((a.bind, a.port), Handler)
    ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    ctx.load_cert_chain(a.cert, a.key)
    server.socket = ctx.wrap_socket(server.socket, server_side=True)
    print("vendor stand-in listening on https://%s:%d" % (a.bind, a.port), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
