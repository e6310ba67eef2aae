#!/usr/bin/env python3
"""Stand-in for the Telvanor update server (not the real server, which is not rebuilt).

It packs the Intel-HEX files of a firmware folder into a firmware bundle (a zip named FIRMS.015,
as FirmwareUpdater and FirmwareCreator read it), writes the two XML files that Engine's Downloader
reads - the index (one <Product> whose children name each product and the URL of its description)
and the product description (URL, file name, date, size and MD5 of the bundle, and one component
per file in the bundle) - and serves them with python3's http.server.

    python3 stubs/UpdateServer/serve.py --port 18093

The Configurator finds it through its setting "Firmware.url" (http://127.0.0.1:18093/index.xml).
The description is written once at start: a bundle replaced afterwards no longer matches its MD5.
"""
import argparse
import datetime
import functools
import glob
import hashlib
import http.server
import os
import tempfile
import zipfile
from xml.sax.saxutils import quoteattr

HERE = os.path.dirname(os.path.abspath(__file__))


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument('--bind', default='127.0.0.1', help='address to listen on')
    parser.add_argument('--port', type=int, default=18093)
    parser.add_argument('--firmware', default=os.path.join(HERE, 'firmware'), help='folder of the .hex files')
    parser.add_argument('--root', help='folder to serve (default: a new temporary folder)')
    parser.add_argument('--product', default='Telvanor.Firmware', help='product name the programs ask for')
    parser.add_argument('--bundle', default='FIRMS.015', help='file name of the bundle')
    args = parser.parse_args()

    root = args.root or tempfile.mkdtemp(prefix='telvanor-updates-')
    bundle = os.path.join(root, args.bundle)
    components = []
    with zipfile.ZipFile(bundle, 'w', zipfile.ZIP_DEFLATED) as zip:
        for path in sorted(glob.glob(os.path.join(args.firmware, '*.hex'))):
            zip.write(path, os.path.basename(path))
    with zipfile.ZipFile(bundle) as zip:
        for entry in zip.infolist():
            date = datetime.datetime(*entry.date_time).isoformat()
            components.append('<Component Name=%s Size="%d" Date="%s"/>' % (quoteattr(entry.filename), entry.file_size, date))
    with open(bundle, 'rb') as f:
        data = f.read()
    md5 = '-'.join('%02X' % b for b in hashlib.md5(data).digest())
    host = '%s:%d' % (args.bind, args.port)
    product_file = 'product.xml'
    with open(os.path.join(root, product_file), 'w', encoding='utf-8') as f:
        f.write('<?xml version="1.0" encoding="utf-8"?>\n<Product Name=%s URL="%s" FileName="%s" Date="%s" Size="%d" MD5="%s">'
                '<Components>%s</Components></Product>\n'
                % (quoteattr(args.product), host, args.bundle, datetime.datetime.now().replace(microsecond=0).isoformat(),
                   len(data), md5, ''.join(components)))
    with open(os.path.join(root, 'index.xml'), 'w', encoding='utf-8') as f:
        f.write('<?xml version="1.0" encoding="utf-8"?>\n<Updates><Product><Item Name=%s URL="http://%s/%s"/></Product></Updates>\n'
                % (quoteattr(args.product), host, product_file))
    handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=root)
    server = http.server.ThreadingHTTPServer((args.bind, args.port), handler)
    print('serving %s (%s, %d bytes, MD5 %s) at http://%s/index.xml' % (root, args.bundle, len(data), md5, host), flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
