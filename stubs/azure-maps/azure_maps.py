#!/usr/bin/env python3
"""Stand-in for Azure Maps (atlas.microsoft.com), the two calls that the geocoding plug-in (007) makes:

  GET  {base}/search/address/json?api-version=1.0&subscription-key=KEY&query=...
       -> {"results": [{"position": {"lat": .., "lon": ..}, ...}]}
  POST {base}/geocode:batch?api-version=2023-06-01&subscription-key=KEY   {"batchItems": [{addressLine,
       postalCode, locality, countryRegion, optionalId}, ...]}
       -> {"batchItems": [{"features": [{"geometry": {"coordinates": [lon, lat]}, ...}]}, ...]}

Each answer is looked up in the small place table below: an address matches a row when its street, zip
and city all appear in it (case and punctuation aside); an address that matches none gets an empty result.
A missing or wrong subscription key gets 401.

usage: azure_maps.py PORT [KEY]   (PORT 0: a free port; KEY else from $AZURE_MAPS_KEY)
It listens on 127.0.0.1 only and prints "listening on 127.0.0.1:PORT" once it is ready.
"""
import json
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

# street, zip, city, country, lat, lon
PLACES = [
    ("Marienplatz 1", "80331", "München", "Germany", 48.1374, 11.5755),
    ("Platz der Republik 1", "11011", "Berlin", "Germany", 52.5186, 13.3762),
    ("Stephansplatz 1", "1010", "Wien", "Austria", 48.2085, 16.3731),
    ("Bundesplatz 3", "3005", "Bern", "Switzerland", 46.9466, 7.4442),
    ("10 Downing Street", "SW1A 2AA", "London", "United Kingdom", 51.5034, -0.1276),
]


def words(text):
    return " " + " ".join(re.findall(r"\w+", (text or "").lower())) + " "


def locate(address):
    """The row whose street, zip and city all appear in the address text, or None."""
    text = words(address)
    for place in PLACES:
        if all(words(part) in text for part in place[:3]):
            return place
    return None


def formatted(place):
    return "{0}, {1} {2}, {3}".format(*place[:4])


class Handler(BaseHTTPRequestHandler):
    key = None

    def answer(self, status, body):
        data = json.dumps(body).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def checked(self, api_version):
        """The query's parameters, or None once an error has been answered."""
        url = urlsplit(self.path)
        params = {name: values[0] for name, values in parse_qs(url.query).items()}
        if not self.key or params.get("subscription-key") != self.key:
            self.answer(401, {"error": {"code": "401 Unauthorized", "message": "missing or wrong subscription-key"}})
            return None
        if params.get("api-version") != api_version:
            self.answer(400, {"error": {"code": "400 BadRequest", "message": "api-version must be " + api_version}})
            return None
        return params

    def do_GET(self):
        if urlsplit(self.path).path != "/search/address/json":
            return self.answer(404, {"error": {"code": "404 NotFound", "message": self.path}})
        params = self.checked("1.0")
        if params is None:
            return
        query = params.get("query", "")
        place = locate(query)
        results = [] if place is None else [{
            "type": "Point Address",
            "address": {"freeformAddress": formatted(place), "country": place[3]},
            "position": {"lat": place[4], "lon": place[5]},
        }]
        self.answer(200, {"summary": {"query": query, "numResults": len(results)}, "results": results})

    def do_POST(self):
        if urlsplit(self.path).path != "/geocode:batch":
            return self.answer(404, {"error": {"code": "404 NotFound", "message": self.path}})
        params = self.checked("2023-06-01")
        if params is None:
            return
        request = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))) or b"{}")
        items = []
        for item in request.get("batchItems", []):
            place = locate(" ".join(item.get(name) or "" for name in ("addressLine", "postalCode", "locality", "countryRegion")))
            features = [] if place is None else [{
                "type": "Feature",
                "geometry": {"type": "Point", "coordinates": [place[5], place[4]]},
                "properties": {"address": {"formattedAddress": formatted(place), "countryRegion": {"name": place[3]}}},
            }]
            items.append({"optionalId": item.get("optionalId"), "type": "FeatureCollection", "features": features})
        self.answer(200, {"summary": {"successfulRequests": len(items), "totalRequests": len(items)}, "batchItems": items})


def main():
    if len(sys.argv) < 2:
        sys.exit(__doc__)
    Handler.key = sys.argv[2] if len(sys.argv) > 2 else os.environ.get("AZURE_MAPS_KEY")
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
