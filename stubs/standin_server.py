"""Stand-in for the outside services EvreTix calls, for local runs and tests only.

It is not PayPal and not the push service: a small local server that plays both.
- PayPal orders API: POST /v1/oauth2/token (basic auth) gives a bearer token; POST /v2/checkout/orders
  makes an order whose links end with its approve link, and refuses an amount that is not a plain
  number with at most two decimals; POST /v2/checkout/orders/{id}/capture answers "COMPLETED" once the
  order was approved, else "CREATED" (unpaid).
- POST /test/orders/{id}/approve: approves an order, as a payer would. Only tests call it.
- POST /fcm/send: the push service; prints each push it gets and answers success.
State is kept in memory. Usage: /usr/bin/python3 stubs/standin_server.py [port]
"""
import base64
import json
import re
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

tokens = set()
orders = {}


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(data)

    def read_body(self):
        if self.headers.get("Transfer-Encoding", "").lower() != "chunked":
            return self.rfile.read(int(self.headers.get("Content-Length") or 0))
        body = b""
        while size := int(self.rfile.readline().split(b";")[0], 16):
            body += self.rfile.read(size)
            self.rfile.readline()
        self.rfile.readline()
        return body

    def authorized(self):
        return self.headers.get("Authorization", "").removeprefix("Bearer ") in tokens

    def do_POST(self):
        body = self.read_body()
        parts = self.path.split("?")[0].strip("/").split("/")
        if parts == ["v1", "oauth2", "token"]:
            auth = self.headers.get("Authorization", "")
            if not auth.startswith("Basic ") or ":" not in base64.b64decode(auth[6:]).decode():
                return self.answer(401, {"error": "invalid_client"})
            token = uuid.uuid4().hex
            tokens.add(token)
            return self.answer(200, {"access_token": token, "token_type": "Bearer", "expires_in": 3600})
        if parts[:3] == ["v2", "checkout", "orders"]:
            if not self.authorized():
                return self.answer(401, {"name": "AUTHENTICATION_FAILURE"})
            if len(parts) == 3:
                request = json.loads(body)
                if not all(re.fullmatch(r"\d+(\.\d{1,2})?", unit["amount"]["value"]) for unit in request["purchase_units"]):
                    return self.answer(422, {"name": "UNPROCESSABLE_ENTITY", "details": [{"issue": "DECIMAL_PRECISION"}]})
                order_id = uuid.uuid4().hex[:17].upper()
                context = request.get("application_context", {})
                orders[order_id] = {"approved": False, "units": request["purchase_units"]}
                base = f"http://{self.headers['Host']}"
                links = [
                    {"href": f"{base}/v2/checkout/orders/{order_id}", "rel": "self", "method": "GET"},
                    {"href": f"{context.get('cancel_url', '')}?token={order_id}", "rel": "cancel", "method": "GET"},
                    {"href": f"{base}/checkoutnow?token={order_id}", "rel": "approve", "method": "GET"},
                ]
                print(f"order {order_id} created: {json.dumps(request['purchase_units'])}", flush=True)
                return self.answer(201, {"id": order_id, "status": "CREATED", "links": links})
            if len(parts) == 5 and parts[4] == "capture" and parts[3] in orders:
                status = "COMPLETED" if orders[parts[3]]["approved"] else "CREATED"
                print(f"order {parts[3]} captured: {status}", flush=True)
                return self.answer(200, {"id": parts[3], "status": status})
            return self.answer(404, {"name": "RESOURCE_NOT_FOUND"})
        if len(parts) == 4 and parts[:2] == ["test", "orders"] and parts[3] == "approve" and parts[2] in orders:
            orders[parts[2]]["approved"] = True
            return self.answer(200, {"id": parts[2], "status": "APPROVED"})
        if parts == ["fcm", "send"]:
            if not self.headers.get("Authorization", "").startswith("key="):
                return self.answer(401, {"error": "missing server key"})
            print(f"push: {body.decode()}", flush=True)
            return self.answer(200, {"success": 1, "failure": 0})
        return self.answer(404, {"name": "RESOURCE_NOT_FOUND"})

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 5050
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
