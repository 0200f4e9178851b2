#!/usr/bin/env python3
"""Stand-in for the back-end HTTP services, on 127.0.0.1, answering from backend.json beside it.

getEntity (both paths) and searchEntity for Service1; HR policy-wise retrieval, renewal proposal
(individual and group) and renewal details for ESBLoggerDBUtility.
Usage: python3 stubs/backend.py [PORT]   (default 18080)
"""
import json, os, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "backend.json")) as f:
    DATA = json.load(f)
ENTITIES = {e["entityDetails"]["proposalNumber"]: e for e in DATA["entities"]}
GET_ENTITY = ("/RenewalRetail/getEntity",
              "/BaNCSServicesHL/api/UnderwritingServices/HealthMember/13.0/getEntity")


def response(code, message):
    return {"responseCode": code, "responseMessage": message, "messages": []}


def get_entity(number):
    if number in ENTITIES:
        return {"entityDetail": ENTITIES[number], "response": response("200", "Success")}
    return {"entityDetail": "", "response": response("1001", "No record found for the proposal number")}


def search_entity(body):
    found = []
    for e in DATA["entities"]:
        d = e["entityDetails"]
        if any(m["party"]["partyCode"] == body.get("partyCode") for m in d["members"]):
            found.append({"policyNumber": d["policyNumber"], "proposalNumber": d["proposalNumber"],
                          "statusCode": d["policyStatus"], "inceptionDate": d["policyInceptionDate"],
                          "expiryDate": d["policyExpiryDate"], "productCode": d["productCode"],
                          "searchResult": []})
    if not found:
        return {"searchEntityDetail": None, "response": response("1001", "No record found for the party code")}
    return {"searchEntityDetail": found, "response": response("200", "Success"),
            "count": len(found), "resultCount": len(found)}


def hr_retrieval(body):
    number = body["HRS_POLICYWISE_RETRIEVAL"]["policy_number"]
    if number in DATA["hr"]:
        return {"Error": [], "HRS_POLICYWISE_RETRIEVAL": DATA["hr"][number]}
    return {"Error": [{"ErrorCode": "HR404", "ErrorMessage": "Policy not found"}], "HRS_POLICYWISE_RETRIEVAL": None}


def renewal_proposal(quotes, number):
    if number not in quotes:
        return {"parentPolicyNumber": number, "renewedQuotes": None, "response": response("1001", "Policy not found")}
    return {"parentPolicyNumber": number, "renewedQuotes": quotes[number], "response": response("200", "Success")}


def renewal_details(number):
    quotes = [q["childProposalNumber"] for q in DATA["renewals"].get(number, [])]
    return {"parentPolicyNumber": number, "renewedQuotes": quotes,
            "response": response("200", "Success") if number in DATA["renewals"] else response("1001", "Policy not found")}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def answer(self, body):
        data = json.dumps(body).encode()
        self.send_response(200 if body is not None else 404)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlparse(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        if url.path in GET_ENTITY:
            self.answer(get_entity(query.get("proposalNumber", "")))
        elif url.path == "/Renewal/getRenewalProposal":
            self.answer(renewal_proposal(DATA["renewals"], query.get("policyNumber", "")))
        elif url.path == "/Renewal/getGroupRenewalProposal":
            self.answer(renewal_proposal(DATA["groupRenewals"], query.get("policyNumber", "")))
        elif url.path == "/Renewal/getRenewalDetails":
            self.answer(renewal_details(query.get("policyNumber", "")))
        else:
            self.answer(None)

    def do_POST(self):
        body = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))) or "{}")
        if self.path == "/HealthCore/searchEntity":
            self.answer(search_entity(body))
        elif self.path == "/HRS/PolicyWiseRetrieval":
            self.answer(hr_retrieval(body))
        else:
            self.answer(None)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 18080
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("Back-end stand-in listening on 127.0.0.1:%d" % port, flush=True)
    server.serve_forever()
