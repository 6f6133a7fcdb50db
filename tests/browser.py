"""A small browser for the tests: a cookie jar, and forms posted back as a browser posts them."""
import html.parser
import http.cookiejar
import re
import urllib.parse
import urllib.request

BASE = "http://127.0.0.1:8080/"


class Form(html.parser.HTMLParser):
    """The fields of the page's form: inputs, selects, textareas, as a browser would send them."""

    def __init__(self, page):
        super().__init__()
        self.fields, self.buttons, self.options = {}, set(), {}
        self.select = self.textarea = None
        self.feed(page)

    def handle_starttag(self, tag, attrs):
        a = dict(attrs)
        name = a.get("name")
        if tag == "input" and name:
            kind = a.get("type", "text").lower()
            if kind in ("submit", "image", "button"):
                self.buttons.add(name)
            elif kind in ("checkbox", "radio"):
                if "checked" in a:
                    self.fields[name] = a.get("value", "on")
            else:
                self.fields[name] = a.get("value", "")
        elif tag == "select" and name:
            self.select = name
            self.options[name] = []
        elif tag == "option" and self.select:
            self.options[self.select].append(a.get("value", ""))
            if "selected" in a or self.select not in self.fields:
                self.fields[self.select] = a.get("value", "")
        elif tag == "textarea" and name:
            self.textarea = name
            self.fields[name] = ""

    def handle_endtag(self, tag):
        if tag == "select":
            self.select = None
        elif tag == "textarea":
            self.textarea = None

    def handle_data(self, data):
        if self.textarea:
            self.fields[self.textarea] += data

    def name(self, control):
        """The posted name of a control, found by its id or name's last part."""
        for n in set(self.fields) | self.buttons:
            if n == control or n.endswith("$" + control):
                return n
        return control


class Browser:
    def __init__(self):
        self.opener = urllib.request.build_opener(
            urllib.request.HTTPCookieProcessor(http.cookiejar.CookieJar()))
        self.url, self.page = BASE, ""

    def open(self, url, data=None):
        body = urllib.parse.urlencode(data).encode() if data is not None else None
        with self.opener.open(urllib.parse.urljoin(self.url, url), body, timeout=120) as r:
            self.url, self.page = r.geturl(), r.read().decode("utf-8")
        return self.page

    def post(self, button=None, target=None, argument="", **values):
        """Posts the page's form back: a button's name, or an __EVENTTARGET (and its argument) for the rest."""
        form = Form(self.page)
        fields = dict(form.fields)
        fields.update({form.name(k): v for k, v in values.items()})
        if button:
            fields[form.name(button)] = "x"
        if target:
            fields["__EVENTTARGET"], fields["__EVENTARGUMENT"] = form.name(target), argument
        action = re.search(r'<form[^>]*action="([^"]*)"', self.page).group(1)
        return self.open(html.unescape(action), fields)

    def options(self, control):
        form = Form(self.page)
        return form.options[form.name(control)]

    def sign_in(self, user="agent1", password="agent1pass"):
        self.open("home.aspx")
        return self.post("LoginButton", UserName=user, Password=password)
