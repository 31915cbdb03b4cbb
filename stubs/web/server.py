"""Stand-in for the web servers that HyperLyrics asks, none of which can be reached here: the
search engine, the lyrics sites and the karaoke server. It is an HTTP proxy bound to 127.0.0.1
(the program reaches it through the http_proxy variable), answering for each host from the files
beside it: sites/HOST/PATH are the lyrics sites' pages, karaoke/ARTIST/SONG.kas the karaoke data.

Usage: python3 server.py [PORT]   (default 8089)
"""
import html
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
SITES = os.path.join(HERE, 'sites')
KARAOKE = os.path.join(HERE, 'karaoke')


def words(text):
    return re.findall(r'\w+', text.lower())


def read(path):
    with open(path, encoding='utf-8') as f:
        return f.read()


def search(query, start):
    """A result page of the lyrics pages that hold every word of the query, ten a page from start,
    the pages with most of those words first, each link behind "class=r>"."""
    wanted = words(query)
    hits = []
    for host in sorted(os.listdir(SITES)):
        for folder, _, files in os.walk(os.path.join(SITES, host)):
            for name in sorted(files):
                path = os.path.join(folder, name)
                text = words(re.sub(r'<[^>]*>', ' ', read(path)))
                if all(word in text for word in wanted):
                    url = 'http://%s/%s' % (host, os.path.relpath(path, os.path.join(SITES, host)).replace(os.sep, '/'))
                    hits.append((-sum(text.count(word) for word in wanted), url))
    results = ''.join('<li><h3 class=r><a href="%s">%s</a></h3></li>\n' % (url, url)
                      for _, url in sorted(hits)[start:start + 10])
    return '<html><head><title>%s - Search</title></head><body><ol>\n%s</ol></body></html>' % (
        html.escape(query), results)


def elkas(artist, song):
    """The karaoke link of one song: elkas://<title>;<artist>;<timestamped_lyrics>;<style>."""
    data = read(os.path.join(KARAOKE, artist, song + '.kas')).strip()
    return html.escape('elkas://%s;%s;%s' % (song, artist, data))


def karaoke(artist, song):
    """The karaoke page for one song, with the artist's other songs after it."""
    if not os.path.isfile(os.path.join(KARAOKE, artist, song + '.kas')):
        return ('<HTML><HEAD><TITLE>Evil Lyrics - no karaoke file for %s - %s</TITLE></HEAD>'
                '<BODY>Nothing found.</BODY></HTML>' % (html.escape(artist), html.escape(song)))
    page = ('<HTML><HEAD><TITLE>Evil Lyrics - karaoke for %s - %s</TITLE></HEAD><BODY>\n'
            '<a href="%s">%s</a>\n' % (html.escape(artist), html.escape(song), elkas(artist, song), html.escape(song)))
    others = sorted(name[:-4] for name in os.listdir(os.path.join(KARAOKE, artist))
                    if name.endswith('.kas') and name[:-4] != song)
    if others:
        page += '<p>Karaoke files other by the same artist:</p>\n'
        for number, other in enumerate(others, 1):
            page += '<a href="getkaraoke.php?id=%d&amp;artist=%s&amp;song=%s">%s</a> <a href="%s">karaoke</a><br>\n' % (
                number, html.escape(artist), html.escape(other), html.escape(other), elkas(artist, other))
    return page + '</BODY></HTML>'


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path if '://' in self.path else 'http://%s%s' % (self.headers['Host'], self.path))
        query = {key: values[0] for key, values in parse_qs(url.query).items()}
        host = url.hostname or ''
        if host == 'www.google.com' and url.path == '/search':
            self.answer(200, search(query.get('q', ''), int(query.get('start', '0'))))
        elif host == 'www.evillabs.sk' and url.path == '/evillyrics/getkaraoke.php':
            self.answer(200, karaoke(query.get('artist', ''), query.get('song', '')))
        else:
            path = os.path.normpath(os.path.join(SITES, host, url.path.lstrip('/')))
            if path.startswith(SITES + os.sep) and os.path.isfile(path):
                self.answer(200, read(path))
            else:
                self.answer(404, '<html><head><title>Not found</title></head><body>Not found</body></html>')

    def answer(self, status, page):
        body = page.encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == '__main__':
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8089
    server = ThreadingHTTPServer(('127.0.0.1', port), Handler)
    print('web stand-in on 127.0.0.1:%d' % port, flush=True)
    server.serve_forever()
