#!/usr/bin/env python3
# Stand-in for the REST partner (the Korean texts call it 한미): its pathology service, as the
# frmMain methods GetAuthority, sbSendDateQuatalia_new, sbGetResultQuatalia_new and
# UpdateStatusQuatalia_new call it. It keeps every posted order (in memory and in
# <state>/orders.jsonl, one JSON object a line) and every exported mark (<state>/exported.json),
# and serves reference data, doctors and results from the data file.
#
#   POST  /api/v1/auth/login                      {username,password} -> {"access_token": ...}
#   GET   /api/v1/refdb                           data file "refdb"
#   GET   /api/v1/doctor                          data file "doctors"
#   POST  /api/v1/order                           keeps the order, answers it back with an id
#   GET   /api/v1/order/?mdate=yyyy-MM-dd         kept orders whose ReceiptDateOriginal is that day
#   GET   /api/v1/integrated/getintegrateddxsbydate?ReceiptDate=..&toDate=..
#                                                 results in the range not yet exported
#   GET   /api/v1/integrated/getintegrateddxsbydateforchecking?ReceiptDate=..&toDate=..&ReceiptNumber=..
#                                                 results of that receipt number in the range
#   PATCH /api/v1/integrated                      {ReceiptDate,ReceiptNumber,ExamCode,ExportedDate,ExportedTime}
# Every endpoint but login needs "Authorization: Bearer <token>". Errors are
# {"statusCode": n, "message": "..."}.
#
# Data file (JSON object, all values strings):
#   refdb   : [{ExamCode, Exam, InsuranceCode, InsuranceName, ExamClassification}]  column order
#             matters: GetAuthority keeps columns 1..n-1, createNewOrder reads 0, 1 and 3 of those.
#   doctors : [{id, name, boardno, licenseno, ConfirmerCode, TesterCode}]
#   results : [{ReceiptDate (yyyy-MM-dd), ReceiptNumber (partner number, last five characters =
#             the lab's JSNO), ExamCode, PatientName, HospitalName, PathologyNumber, ChartNumber,
#             Diagnosis (non-empty = one-section report), gross, micro, dx,
#             SIGNER1ID (a doctor id), reporteddate}]
# A result is served with ExportedDate/ExportedTime added ("" until it is marked).
#
# Start: python3 server.py [--port 8090] [--user outif] [--password outif]
#                          [--data results.json] [--state /var/tmp/outif/rest]
# (env OUTIF_REST_PORT, OUTIF_REST_USER, OUTIF_REST_PASSWORD, OUTIF_REST_DATA, OUTIF_REST_STATE)
import argparse, datetime, hashlib, hmac, json, os, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote

env = os.environ.get
ap = argparse.ArgumentParser()
ap.add_argument("--port", type=int, default=int(env("OUTIF_REST_PORT", "8090")))
ap.add_argument("--user", default=env("OUTIF_REST_USER", "outif"))
ap.add_argument("--password", default=env("OUTIF_REST_PASSWORD", "outif"))
ap.add_argument("--data", default=env("OUTIF_REST_DATA", os.path.join(os.path.dirname(os.path.abspath(__file__)), "results.json")))
ap.add_argument("--state", default=env("OUTIF_REST_STATE", "/var/tmp/outif/rest"))
opt = ap.parse_args()

with open(opt.data, encoding="utf-8") as f:
    DATA = json.load(f)
os.makedirs(opt.state, exist_ok=True)
ORDERS_FILE = os.path.join(opt.state, "orders.jsonl")
EXPORTED_FILE = os.path.join(opt.state, "exported.json")
ORDERS = []
if os.path.exists(ORDERS_FILE):
    with open(ORDERS_FILE, encoding="utf-8") as f:
        ORDERS = [json.loads(line) for line in f if line.strip()]
EXPORTED = {}  # "ReceiptDate|ReceiptNumber|ExamCode" of the data file -> {ExportedDate, ExportedTime}
if os.path.exists(EXPORTED_FILE):
    with open(EXPORTED_FILE, encoding="utf-8") as f:
        EXPORTED = json.load(f)
LOCK = threading.Lock()
# The token stays the same across restarts, as the program keeps its token once it has one.
TOKEN = hmac.new(opt.password.encode(), opt.user.encode(), hashlib.sha256).hexdigest()


class HttpError(Exception):
    def __init__(self, code, message):
        self.code, self.message = code, message


def day(s, name):
    """yyyy-MM-dd or yyyyMMdd -> date; anything else is a 400."""
    try:
        return datetime.datetime.strptime((s or "").replace("-", ""), "%Y%m%d").date()
    except ValueError:
        raise HttpError(400, name + " must be a date (yyyy-MM-dd): " + str(s))


def key(r):
    return r["ReceiptDate"] + "|" + r["ReceiptNumber"] + "|" + r["ExamCode"]


def same_number(partner, sent):
    """The partner number itself, or the lab's five-digit JSNO that ends it."""
    sent = sent.strip()
    return sent == partner or (len(sent) == 5 and partner[-5:] == sent)


def results(q):
    first, last = day(q.get("ReceiptDate"), "ReceiptDate"), day(q.get("toDate"), "toDate")
    out = []
    for r in DATA["results"]:
        if first <= day(r["ReceiptDate"], "ReceiptDate") <= last:
            out.append(dict(r, **EXPORTED.get(key(r), {"ExportedDate": "", "ExportedTime": ""})))
    return out


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def send(self, code, body):
        raw = json.dumps(body, ensure_ascii=False).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(raw)))
        self.end_headers()
        self.wfile.write(raw)

    def handle_any(self, method):
        try:
            path, _, qs = self.path.partition("?")
            path = path.rstrip("/")
            q = dict((unquote(k), unquote(v)) for k, _, v in (p.partition("=") for p in qs.split("&") if p))
            body = None
            if method in ("POST", "PATCH"):
                raw = self.rfile.read(int(self.headers.get("Content-Length") or 0))
                try:
                    body = json.loads(raw.decode("utf-8"))
                except ValueError:
                    raise HttpError(400, "body is not JSON")
                if not isinstance(body, dict):
                    raise HttpError(400, "body must be a JSON object")
            if (method, path) == ("POST", "/api/v1/auth/login"):
                if body.get("username") == opt.user and body.get("password") == opt.password:
                    return self.send(200, {"access_token": TOKEN})
                raise HttpError(401, "invalid username or password")
            auth = self.headers.get("Authorization") or ""
            if not hmac.compare_digest(auth.encode(), ("Bearer " + TOKEN).encode()):
                raise HttpError(401, "Unauthorized")
            with LOCK:
                return self.send(*self.route(method, path, q, body))
        except HttpError as e:
            self.send(e.code, {"statusCode": e.code, "message": e.message})

    def route(self, method, path, q, body):
        if (method, path) == ("GET", "/api/v1/refdb"):
            return 200, DATA["refdb"]
        if (method, path) == ("GET", "/api/v1/doctor"):
            return 200, DATA["doctors"]
        if (method, path) == ("POST", "/api/v1/order"):
            for name in ("ExamCode", "ReceiptDateOriginal", "ReceiptNumber", "Barcode"):
                if not str(body.get(name) or "").strip():
                    raise HttpError(400, name + " is required")
            day(body["ReceiptDateOriginal"], "ReceiptDateOriginal")
            if body["ExamCode"] not in [r["ExamCode"] for r in DATA["refdb"]]:
                raise HttpError(400, "unknown ExamCode " + body["ExamCode"])
            order = dict(body, id=len(ORDERS) + 1)
            ORDERS.append(order)
            with open(ORDERS_FILE, "a", encoding="utf-8") as f:
                f.write(json.dumps(order, ensure_ascii=False) + "\n")
            return 200, order
        if (method, path) == ("GET", "/api/v1/order"):
            d = day(q.get("mdate"), "mdate")
            return 200, [o for o in ORDERS if day(o["ReceiptDateOriginal"], "ReceiptDateOriginal") == d]
        if (method, path) == ("GET", "/api/v1/integrated/getintegrateddxsbydate"):
            return 200, [r for r in results(q) if r["ExportedDate"] == ""]
        if (method, path) == ("GET", "/api/v1/integrated/getintegrateddxsbydateforchecking"):
            if not q.get("ReceiptNumber", "").strip():
                raise HttpError(400, "ReceiptNumber is required")
            return 200, [r for r in results(q) if same_number(r["ReceiptNumber"], q["ReceiptNumber"])]
        if (method, path) == ("PATCH", "/api/v1/integrated"):
            for name in ("ReceiptDate", "ReceiptNumber", "ExamCode", "ExportedDate", "ExportedTime"):
                if not str(body.get(name) or "").strip():
                    raise HttpError(400, name + " is required")
            d = day(body["ReceiptDate"], "ReceiptDate")
            hits = [r for r in DATA["results"] if day(r["ReceiptDate"], "ReceiptDate") == d
                    and same_number(r["ReceiptNumber"], str(body["ReceiptNumber"]))
                    and r["ExamCode"] == str(body["ExamCode"]).strip()]
            if not hits:
                raise HttpError(404, "no result for %s %s %s" % (body["ReceiptDate"], body["ReceiptNumber"], body["ExamCode"]))
            mark = {"ExportedDate": body["ExportedDate"], "ExportedTime": body["ExportedTime"]}
            for r in hits:
                EXPORTED[key(r)] = mark
            with open(EXPORTED_FILE + ".tmp", "w", encoding="utf-8") as f:
                json.dump(EXPORTED, f, ensure_ascii=False, indent=1)
            os.replace(EXPORTED_FILE + ".tmp", EXPORTED_FILE)
            return 200, dict(hits[0], **mark)
        raise HttpError(404, "no such endpoint: %s %s" % (method, path))

    def do_GET(self):
        self.handle_any("GET")

    def do_POST(self):
        self.handle_any("POST")

    def do_PATCH(self):
        self.handle_any("PATCH")


server = ThreadingHTTPServer(("127.0.0.1", opt.port), Handler)
print("REST partner stand-in ready on http://127.0.0.1:%d (data %s, state %s)" % (opt.port, opt.data, opt.state), flush=True)
server.serve_forever()
