#!/usr/bin/env python3
"""Stand-in for the quote and status servers that CymeRel reaches over HTTP.

The program is pointed at it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT, or the
Config proxy settings), so every request arrives here with its absolute URL. It answers
Yahoo daily prices and dividends, Yahoo live quotes, Lycos intraday bars, MSN daily prices and
the status server's requestinfo.php, in the forms the program's parsers read. Quotes are
computed from the symbols held in quotes.csv (base price, volume, quarterly dividend, first
date); unknown symbols get an empty answer. Status replies come from status.txt.

Usage: python3 stubs/quoteserver.py [PORT]   (default 8642, bound to 127.0.0.1)
"""
import csv
import datetime
import hashlib
import math
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs

HERE = os.path.dirname(os.path.abspath(__file__))


def load_symbols():
    with open(os.path.join(HERE, 'quotes.csv')) as f:
        return {row['symbol'].upper(): row for row in csv.DictReader(f)}


def load_status():
    status = {}
    with open(os.path.join(HERE, 'status.txt')) as f:
        for line in f:
            if line.strip() and not line.startswith('#'):
                key, value = line.rstrip('\n').split('=', 1)
                status[key] = value
    return status


def trading_days(start, stop):
    day = start
    while day <= stop:
        if day.weekday() < 5:
            yield day
        day += datetime.timedelta(days=1)


def last_trading_day(today):
    while today.weekday() >= 5:
        today -= datetime.timedelta(days=1)
    return today


def close_price(sym, day):
    n = day.toordinal()
    base = float(sym['price'])
    return round(base * (1 + 0.08 * math.sin(n / 40.0) + 0.02 * math.sin(n / 3.3)), 2)


def daily_bar(sym, day):
    close = close_price(sym, day)
    prev = close_price(sym, day - datetime.timedelta(days=1 if day.weekday() else 3))
    high = round(max(prev, close) * 1.008, 2)
    low = round(min(prev, close) * 0.992, 2)
    volume = int(int(sym['volume']) * (1 + 0.3 * math.sin(day.toordinal() / 5.0)))
    return prev, high, low, close, volume


def price_at(sym, day, minute):
    """Price at a minute of the session (0 = 9:30, 390 = 16:00), from the day's open to close."""
    opn, _, _, close, _ = daily_bar(sym, day)
    share = minute / 390.0
    return round(opn + (close - opn) * share + opn * 0.002 * math.sin(minute / 17.0), 2)


def dividend_days(sym, start, stop):
    if float(sym['dividend']) <= 0:
        return []
    days = []
    for year in range(start.year, stop.year + 1):
        for month in (2, 5, 8, 11):
            day = datetime.date(year, month, 1)
            while day.weekday() >= 5:
                day += datetime.timedelta(days=1)
            if start <= day <= stop:
                days.append(day)
    return days


def yahoo_range(q):
    start = datetime.date(int(q['c']), int(q['a']) + 1, int(q['b']))
    stop = datetime.date(int(q['f']), int(q['d']) + 1, int(q['e']))
    return start, stop


def yahoo_daily(sym, q):
    start, stop = yahoo_range(q)
    since = datetime.date.fromisoformat(sym['since'])
    start = max(start, since)
    stop = min(stop, datetime.date.today())
    if q.get('g') == 'v':
        rows = ['Date,Dividends']
        for day in reversed(dividend_days(sym, start, stop)):
            rows.append('%s,%s' % (day.isoformat(), sym['dividend']))
        return '\n'.join(rows) + '\n'
    rows = ['Date,Open,High,Low,Close,Volume,Adj Close']
    for day in reversed(list(trading_days(start, stop))):
        o, h, l, c, v = daily_bar(sym, day)
        rows.append('%s,%.2f,%.2f,%.2f,%.2f,%d,%.2f' % (day.isoformat(), o, h, l, c, v, c))
    return '\n'.join(rows) + '\n'


def session_minutes(now):
    """The session day and how many of its minutes have passed (all 390 once it has closed)."""
    day = last_trading_day(now.date())
    if day != now.date():
        return day, 390
    minutes = (now.hour * 60 + now.minute) - (9 * 60 + 30)
    return day, max(0, min(390, minutes))


def lycos_intraday(sym, q):
    interval = max(1, int(q.get('Interval', '15')))
    day, passed = session_minutes(datetime.datetime.now())
    rows = ['Date,Time,Open,High,Low,Close,Volume']
    volume = int(sym['volume']) // 390 * interval
    for minute in range(interval, passed + 1, interval):
        o = price_at(sym, day, minute - interval)
        c = price_at(sym, day, minute)
        clock = 9 * 60 + 30 + minute
        t = (clock // 60) * 100 + clock % 60
        rows.append('%s,%d,%.2f,%.2f,%.2f,%.2f,%d' % (day.strftime('%y%m%d'), t, o, max(o, c), min(o, c), c, volume))
    return '\n'.join(rows) + '\n'


def yahoo_live(sym, ticker):
    now = datetime.datetime.now()
    day, passed = session_minutes(now)
    opn, _, _, _, volume = daily_bar(sym, day)
    prices = [price_at(sym, day, m) for m in range(0, passed + 1)]
    last = prices[-1]
    clock = datetime.time(9, 30) if passed == 0 else (datetime.datetime.combine(day, datetime.time(9, 30)) + datetime.timedelta(minutes=passed)).time()
    change = last - close_price(sym, day - datetime.timedelta(days=1 if day.weekday() else 3))
    return '"%s",%.2f,%s,%s,%+.2f,%.2f,%.2f,%.2f,%d\n' % (
        ticker, last, day.strftime('%m/%d/%Y'), clock.strftime('%H:%M'), change, opn,
        max(prices), min(prices), volume * max(passed, 1) // 390)


def msn_daily(sym, q):
    start = max(datetime.date(int(q['C6']), int(q['C5']), 1), datetime.date.fromisoformat(sym['since']))
    stop = datetime.date.today()
    rows = ['MSN stand-in', 'Daily prices', '', '', '', 'Date,Open,High,Low,Close,Volume']
    for day in reversed(list(trading_days(start, stop))):
        o, h, l, c, v = daily_bar(sym, day)
        rows.append('%s,%.2f,%.2f,%.2f,%.2f,%d' % (day.strftime('%m/%d/%Y'), o, h, l, c, v))
    return '\n'.join(rows) + '\n'


def md5(text):
    return hashlib.md5(text.encode('ascii')).hexdigest()


def request_info(q, status):
    """The command and enc hashes are checked against the request's own clientDateTime."""
    token = q.get('clientDateTime', '')
    if q.get('enc') != md5('QL' + 'ENC1' + token):
        return None
    for command in ('PING', 'STATUS', 'UPDATES'):
        if q.get('command') == md5('QL' + command + token):
            break
    else:
        return None
    if command == 'UPDATES':
        newest = status.get('VERSION', '')
        if q.get('version', '') == newest:
            return 'TEXT_MESSAGE_NOW:You have the newest version (%s).' % newest
        return 'TEXT_MESSAGE_NOW:Version %s is available.' % newest
    return status.get(command, '')


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        host = url.hostname or ''
        body = ''
        symbols = load_symbols()
        ticker = q.get('s') or q.get('Symbol') or ''
        sym = symbols.get(ticker.upper())
        if url.path.endswith('requestinfo.php'):
            body = request_info(q, load_status())
            if body is None:
                self.send_error(403)
                return
        elif sym is None:
            body = ''
        elif 'ichart.finance.yahoo' in host:
            body = yahoo_daily(sym, q)
        elif 'finance.yahoo' in host and url.path.endswith('quotes.csv'):
            body = yahoo_live(sym, ticker)
        elif 'lycos' in host:
            body = lycos_intraday(sym, q)
        elif 'moneycentral.msn' in host:
            body = msn_daily(sym, q)
        data = body.encode('ascii')
        self.send_response(200)
        self.send_header('Content-Type', 'text/plain')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        sys.stderr.write('quoteserver: ' + (format % args) + '\n')


if __name__ == '__main__':
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8642
    server = ThreadingHTTPServer(('127.0.0.1', port), Handler)
    print('quoteserver listening on 127.0.0.1:%d' % port, flush=True)
    server.serve_forever()
