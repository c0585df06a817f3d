# Stand-in for the bug tracker's scout-submit page, for crash reports: python3 stubs/scout.py PORT
# Files a case per project, area and title, or counts one more occurrence of an open one.
import itertools
import sys
from html import escape
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs

cases = {}
numbers = itertools.count(1)


class Scout(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        form = {k: v[0] for k, v in parse_qs(body, keep_blank_values=True).items()}
        missing = [f for f in ("ScoutUserName", "ScoutProject", "ScoutArea", "Description") if not form.get(f)]
        if missing:
            answer = "<Error>Missing " + ", ".join(missing) + "</Error>"
        else:
            key = (form["ScoutProject"], form["ScoutArea"], form["Description"])
            case = cases.get(key)
            if case is None or form.get("ForceNewBug") == "1":
                case = cases[key] = {"number": next(numbers), "occurrences": 0}
            case["occurrences"] += 1
            print("case %d: %s (occurrences: %d)" % (case["number"], key[2], case["occurrences"]), flush=True)
            answer = "<Success>" + escape(form.get("ScoutDefaultMessage", "")) + "</Success>"
        data = answer.encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/xml")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Scout).serve_forever()
