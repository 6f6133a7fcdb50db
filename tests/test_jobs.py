"""The agents' jobs, through the pages as a browser uses them (run by test.sh)."""
import glob
import os
import re
import sqlite3
import sys
import threading
import time
import unittest

from browser import Browser

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
sys.path.insert(0, os.path.join(ROOT, "stubs", "phone"))
from ring import ring  # noqa: E402

DB = os.path.join(ROOT, os.environ.get("DB", "run/test.sqlite"))
PIZZA, BURGER = "0421111111", "0212222222"


def query(sql, *args):
    with sqlite3.connect(DB) as db:
        return db.execute(sql, args).fetchall()


def add_customer(phone, shop=PIZZA, area=1, brancharea=1, branch=1):
    with sqlite3.connect(DB) as db:
        return db.execute("insert into Customer(firstname, lastname, phone, phone2, city, description, address,"
                          " area, brancharea, branch, ref) values('Test', 'Caller', ?, '', 1, '', '1 Test Road',"
                          " ?, ?, ?, ?)", (phone, area, brancharea, branch, shop)).lastrowid


def add_order(cid, branch=1, oid=900):
    with sqlite3.connect(DB) as db:
        db.execute("insert into [Order](oid, ordername, ordertime, pending, closed, orderbranch, description,"
                   " pickup, agent) values(?, ?, '2026-12-01 12:00:00', 1, 0, ?, '', 0, 'agent1')", (oid, cid, branch))


def receipts(kind, name):
    return glob.glob(os.path.join(ROOT, "run", "C:\\HOSTED\\printinfo\\*\\%s\\%s.txt" % (kind, name)))


def text(page, control):
    return re.search(r'id="%s"[^>]*>([^<]*)<' % control, page).group(1)


def call(phone, shop=PIZZA, agent="agent1"):
    """Signs in and takes a call on home: the customer page for that number and shop."""
    b = Browser()
    b.sign_in(agent, agent + "pass")
    b.post("submitbtn", location=shop, customer=phone)
    return b


def customer(phone, shop=PIZZA, agent="agent1"):
    """Takes a call and picks the first customer listed for it."""
    b = call(phone, shop, agent)
    b.post("pick")
    return b


def at_once(browsers, *args, **values):
    """Agents posting at the same moment: the posts wait on a held write lock, then run side by side."""
    db = sqlite3.connect(DB, isolation_level=None)
    db.execute("begin immediate")
    threads = [threading.Thread(target=b.post, args=args, kwargs=values) for b in browsers]
    for t in threads:
        t.start()
    time.sleep(2)
    db.execute("commit")
    for t in threads:
        t.join()
    db.close()


def without_extension(test, agent="agent2"):
    """The agent signs in but has no Users row (no extension) until the test ends."""
    query("update Users set username='none' where username=?", agent)
    test.addCleanup(query, "update Users set username=? where username='none'", agent)


def take_call(phone, shop=PIZZA):
    """Signs agent2 in, logs a call to extension 102 and lets the home page's timer pick it up."""
    b = Browser()
    b.sign_in("agent2", "agent2pass")
    ring(phone, shop, "102", DB)
    b.post(target="Timer1")
    return b


class SignIn(unittest.TestCase):
    def test_wrong_password_stays_on_login_and_right_one_reaches_home(self):
        b = Browser()
        b.sign_in(password="wrong")
        self.assertIn("Login.aspx", b.url)
        b.sign_in()
        self.assertTrue(b.url.endswith("/home.aspx"))
        self.assertIn("Burger House", b.page)


class Home(unittest.TestCase):
    def test_shop_and_number_open_the_customer_page(self):
        b = call("03211112222", BURGER)
        self.assertEqual(text(b.page, "order_org"), "Burger House")
        self.assertIn("Sara", b.page)

    def test_timer_opens_the_customer_page_for_a_logged_call(self):
        b = Browser()
        b.sign_in("agent2", "agent2pass")
        b.post(target="Timer1")
        self.assertTrue(b.url.endswith("/home.aspx"))
        ring("03001234567", PIZZA, "102", DB)
        b.post(target="Timer1")
        self.assertTrue(b.url.endswith("/Customer.aspx?id=0"))
        self.assertEqual(text(b.page, "order_org"), "Pizza Corner")
        self.assertIn("Ali", b.page)
        self.assertEqual(query("select notify from call_log where cli='03001234567' and ext='102'"), [(1,)])

    def test_timer_for_an_agent_without_an_extension_stays_home(self):
        b = Browser()
        b.sign_in("agent2", "agent2pass")
        without_extension(self)
        b.post(target="Timer1")
        self.assertTrue(b.url.endswith("/home.aspx"))
        self.assertIn('id="location"', b.page)


class CustomerPage(unittest.TestCase):
    def test_lookup_lists_the_number_at_this_shop_or_says_no_record(self):
        b = customer("03001234567")
        self.assertTrue(b.url.endswith("/Customer.aspx?id=1"))
        self.assertIn('value="Ali"', b.page)
        b = call("03001234567", BURGER)  # Ali is a Pizza Corner customer
        self.assertIn("No record found", b.page)
        for button in ("Button1", "Button3", "Button4", "Button5"):
            self.assertNotIn('id="%s"' % button, b.page)

    def test_profile_list_pages_past_ten_customers(self):
        for _ in range(12):
            add_customer("03009990000")
        b = call("03009990000", PIZZA)
        self.assertEqual(b.page.count('value="Action"'), 10)
        b.post(target="GridView2", argument="Page$2")
        self.assertNotIn("No record found", b.page)
        self.assertEqual(b.page.count('value="Action"'), 2)

    def test_picked_customer_shows_details_delivery_and_tabs(self):
        cid = add_customer("03330000001", area=2, brancharea=2)
        add_order(cid, oid=901)
        with sqlite3.connect(DB) as db:
            db.execute("insert into complaints(cid, name, phone, type, initiate, process, resolved, closed, branchid,"
                       " inittime) values(77, 'Test', '03330000001', 'Food quality', 1, 1, 0, 0, 1, '2026-12-01')")
            db.execute("insert into reservation(rid, name, cli, type, branchid, reservetime, approved)"
                       " values(88, 'Test', '03330000001', 'Family', 1, '2026-12-01', 1)")
        b = customer("03330000001")
        self.assertRegex(b.page, r'selected="selected" value="2">Model Town<')
        self.assertRegex(b.page, r'selected="selected" value="1">Gulberg<')
        self.assertEqual((text(b.page, "dmin"), text(b.page, "dcharge"), text(b.page, "dtime")), ("800", "80", "45"))
        b.post("O")
        self.assertIn("<td>901</td>", b.page)
        b.post("Button1")
        self.assertIn("<td>901</td>", b.page)
        b.post("Button4")
        self.assertIn("<td>PROCESS</td>", b.page)
        b.post("Button5")
        self.assertIn("<td>APPROVED</td>", b.page)

    def test_picked_customer_keeps_its_stored_branch(self):
        with sqlite3.connect(DB) as db:
            db.execute("insert into Shop values('0423333333', 'Twin Grill', 3), ('0423333333', 'Twin Grill', 4)")
            db.execute("insert into tbl_branch(branch_id, branch_name, printen) values(3, 'East', 0), (4, 'West', 0)")
            db.execute("insert into branch_concat values(1, 1, 3, 300, 30, 20), (1, 1, 4, 400, 40, 25)")
        add_customer("03990000009", "0423333333", branch=4)
        b = customer("03990000009", "0423333333")
        self.assertRegex(b.page, r'selected="selected" value="4">West<')
        self.assertEqual(text(b.page, "dmin"), "400")

    def test_new_customer_is_stored_for_the_shop_then_goes_on_to_ordering(self):
        b = call("03440000002", PIZZA)
        b.post(target="DropDownList1", DropDownList1="1")
        b.post(target="DropDownList2", DropDownList2="2")
        self.assertEqual(b.options("DropDownList4"), ["1"])
        b.post("submitbtn", firstname="Nadia", lastname="Raza", address="7 Park Road")
        self.assertEqual(query("select firstname, city, area, brancharea, branch, ref from Customer"
                               " where phone='03440000002'"), [("Nadia", 1, 2, 2, 1, PIZZA)])
        self.assertIn("Submit order", b.page)  # on to ordering for the new customer
        self.assertEqual(text(b.page, "dmin"), "800")

    def test_update_stores_the_changed_details(self):
        add_customer("03550000003", BURGER, area=3, brancharea=3, branch=2)
        add_customer("03550000003")
        b = customer("03550000003")
        b.post("ok", firstname="Omar", address="9 New Street", phone="03550000033")
        self.assertEqual(query("select firstname, address, phone, ref from Customer where phone like '0355%'"
                               " order by cid"), [("Test", "1 Test Road", "03550000003", BURGER),
                                                  ("Omar", "9 New Street", "03550000033", PIZZA)])

    def test_complaint_note_is_stored_and_back_returns_home(self):
        b = customer("03001234567")
        b.post("send", Textarea1="Rider was rude")
        self.assertEqual(query("select phone, location from Complain where description='Rider was rude'"),
                         [("03001234567", PIZZA)])
        b.post("back")
        self.assertIn('id="location"', b.page)


class OrderPage(unittest.TestCase):
    def order_page(self, phone, shop=PIZZA):
        b = customer(phone, shop)
        b.post("Button3")
        return b

    def add_item(self, b, subcat, item, unit, quantity):
        b.post(target="Subcat", Subcat=subcat)
        b.post(target="Item", Item=item)
        for choice in [u for u in b.options("unitsize") if u != unit] + [unit]:  # a change shows the price
            b.post(target="unitsize", unitsize=choice)
        price = re.search(r'name="TextBox9"[^>]*value="(\d+)"|value="(\d+)"[^>]*name="TextBox9"', b.page)
        b.post("add", qty=quantity)
        return int(price.group(1) or price.group(2))

    def test_lines_and_deals_are_added_deleted_and_totalled(self):
        b = self.order_page("03001234567")
        self.assertEqual(self.add_item(b, "2", "4", "4", "2"), 700)
        self.assertEqual(self.add_item(b, "1", "2", "3", "1"), 350)
        self.assertEqual(text(b.page, "grandtot"), "1750")
        b.post("Gridview1$ctl02$del")
        self.assertEqual(text(b.page, "grandtot"), "350")
        b.post(target="cat", cat="2")
        b.post(target="Deals", Deals="2")
        b.post("add", DropDownList1="Pepperoni", DropDownList2="Lemonade", qty="2")
        self.assertEqual(text(b.page, "grandtot"), "1350")
        self.assertIn('value="Solo Deal"', b.page)
        self.assertIn('value="Pepperoni"', b.page)

    def test_submit_refuses_under_minimum_then_stores_the_order(self):
        cid = add_customer("03660000004")
        b = self.order_page("03660000004")
        self.add_item(b, "2", "4", "3", "1")
        b.post(target="submit")
        self.assertIn("Order must exceed min Order limit!", b.page)
        self.assertEqual(query("select count(*) from [Order] where ordername=?", cid), [(0,)])
        last = query("select last_oid from tbl_branch where branch_id=1")[0][0]
        self.add_item(b, "2", "4", "4", "1")
        b.post(target="submit", desc="Extra napkins")
        oid = last + 1
        self.assertEqual(text(b.page, "orderno"), str(oid))
        self.assertEqual(text(b.page, "grossamt"), "1100")
        self.assertEqual(query("select last_oid from tbl_branch where branch_id=1"), [(oid,)])
        self.assertEqual(query("select description, pickup, agent from [Order] where oid=? and orderbranch=1", oid),
                         [("Extra napkins", 0, "agent1")])
        self.assertEqual(query("select itemname, unitsize, price, qty from Orderdetail where oid=? and orderbranch=1",
                               oid), [("Fajita", "Small", 350, 1), ("Fajita", "Large", 700, 1)])
        b.post("ordbtn")  # a new order links the pending one
        b.post("link", linked=str(oid))
        self.assertIn("This order is linked to Order:  %d" % oid, b.page)

    def test_orders_submitted_at_once_get_their_own_numbers(self):
        pages = [self.order_page("03001234567") for _ in range(2)]
        for b in pages:
            self.add_item(b, "2", "4", "4", "1")
        at_once(pages, target="submit")
        numbers = [text(b.page, "orderno") for b in pages]
        self.assertNotEqual(numbers[0], numbers[1])
        self.assertEqual(query("select count(*) from Orderdetail where oid in (?, ?) and orderbranch=1", *numbers),
                         [(2,)])

    def test_takeaway_is_the_total_alone(self):
        b = self.order_page("03211112222", BURGER)
        self.add_item(b, "4", "8", "6", "2")
        b.post(target="submit", takeaway="on")
        oid = text(b.page, "orderno")
        self.assertEqual(text(b.page, "grossamt"), "900")
        self.assertEqual(query("select pickup from [Order] where oid=? and orderbranch=2", oid), [(1,)])

    def test_receipt_only_for_the_branch_with_its_printer_enabled(self):
        b = self.order_page("03001234567")
        self.add_item(b, "2", "4", "4", "1")
        b.post(target="submit")
        oid = text(b.page, "orderno")
        [path] = receipts("orders", "gulberg-" + oid)
        with open(path) as f:
            receipt = f.read()
        self.assertIn("ORDER# :" + oid, receipt)
        self.assertIn("Total Payable      :         750", receipt)
        self.assertRegex(receipt, r"Fajita - \s*Large\s+1\s+700\s+700")
        self.assertEqual(query("select printip, printname, isorder from PrintServer where filename=? and isorder=1",
                               oid), [("127.0.0.1", "gulberg", 1)])
        b = self.order_page("03211112222", BURGER)
        self.add_item(b, "4", "8", "6", "2")
        b.post(target="submit")
        self.assertEqual(text(b.page, "grossamt"), "960")
        self.assertEqual(query("select count(*) from PrintServer where printip=''"), [(0,)])


class ComplaintPage(unittest.TestCase):
    def test_complaints_need_a_picked_order_unless_not_about_one(self):
        cid = add_customer("03770000005")
        add_order(cid, oid=905)
        b = customer("03770000005")
        b.post("Button3")
        b.post("complainbtn")
        b.post("send", description="Cold pizza")
        self.assertIn("Select order no !!", b.page)
        self.assertEqual(query("select count(*) from complaints where phone='03770000005'"), [(0,)])
        last = query("select last_cid from tbl_branch where branch_id=1")[0][0]
        b.post("pick")
        b.post("send", type="Food quality", priority="High", description="Cold pizza")
        self.assertEqual(text(b.page, "complainid"), str(last + 1))
        self.assertEqual(query("select cid, oid, type, priority, agent from complaints where phone='03770000005'"),
                         [(last + 1, 905, "Food quality", "High", "agent1")])
        self.assertEqual(query("select last_cid from tbl_branch where branch_id=1"), [(last + 1,)])
        b.post("cmpbtn")
        b.post(target="nonorder", about="nonorder")
        b.post("send", description="Rude call")
        self.assertEqual(query("select cid, oid from complaints where description='Rude call'"), [(last + 2, "")])

    def test_paging_the_orders_picks_none(self):
        cid = add_customer("03770000015")
        for oid in range(910, 921):
            add_order(cid, oid=oid)
        b = customer("03770000015")
        b.post("Button3")
        b.post("complainbtn")
        b.post(target="GridView1", argument="Page$2")
        self.assertIn("<td>920</td>", b.page)
        self.assertEqual(text(b.page, "orderno"), "")

    def test_complaints_sent_at_once_get_their_own_numbers(self):
        pages = [customer("03001234567") for _ in range(2)]
        for b in pages:
            b.post("Button3")
            b.post("complainbtn")
            b.post(target="nonorder", about="nonorder")
        at_once(pages, "send", description="Same moment")
        self.assertNotEqual(text(pages[0].page, "complainid"), text(pages[1].page, "complainid"))


class ReservationPage(unittest.TestCase):
    def test_booking_is_stored_numbered_and_printed(self):
        with sqlite3.connect(DB) as db:  # the same caller at another shop
            db.execute("insert into Customer(firstname, lastname, phone, phone2, city, address, ref)"
                       " values('Other', 'Shop', '03001111111', '', 2, 'Elsewhere', ?)", (BURGER,))
        add_customer("03001111111")
        b = customer("03001111111")
        b.post("Button3")
        b.post("reservebtn")
        last = query("select last_rid from tbl_branch where branch_id=1")[0][0]
        b.post("send", dateofreserve="2026-12-24", timepicker1="19:30", Text1="4", Text2="1", Text3="1",
               Text4="2", Text5="1", smoke="on", type="Birthday",
               description="Window table\nPlease keep two high chairs ready near the door")
        rid = last + 1
        self.assertEqual(text(b.page, "reserveno"), str(rid))
        self.assertEqual(query("select date, guest, child, chairqty, citizen, wheelchairqty, smoking, type, cli"
                               " from reservation where rid=? and branchid=1", rid),
                         [("2026-12-24 19:30:00", 4, 1, 1, 2, 1, 1, "Birthday", "03001111111")])
        self.assertEqual(query("select last_rid from tbl_branch where branch_id=1"), [(rid,)])
        [path] = receipts("reservations", "gulberg-%d" % rid)
        with open(path) as f:
            receipt = f.read()
        self.assertIn("RESERVATION# :%d" % rid, receipt)
        self.assertIn("Customer  :Test Caller", receipt)
        self.assertIn("near the door", receipt)  # a long note line is wrapped, not dropped
        self.assertEqual(query("select count(*) from PrintServer where filename=? and isreservation=1", str(rid)),
                         [(1,)])


    def test_bookings_made_at_once_get_their_own_numbers(self):
        pages = [customer("03001234567") for _ in range(2)]
        for b in pages:
            b.post("Button3")
            b.post("reservebtn")
        at_once(pages, "send", dateofreserve="2026-12-25", timepicker1="20:00", Text1="2")
        self.assertNotEqual(text(pages[0].page, "reserveno"), text(pages[1].page, "reserveno"))


class EndCall(unittest.TestCase):
    def test_order_complaint_and_reservation_pages_close_the_call(self):
        for number, page, button in (("03880000006", "", "end"), ("03880000007", "complainbtn", "back"),
                                     ("03880000008", "reservebtn", "back")):
            add_customer(number)
            b = take_call(number)
            b.post("pick")
            b.post("Button3")
            if page:
                b.post(page)
            b.post(button)
            self.assertIn('id="location"', b.page)
            self.assertEqual(query("select notify, endcall, time2 is not null from call_log where cli=?", number),
                             [(1, 1, 1)])
            b.open("Order.aspx")  # the session is cleared: back to home
            self.assertIn('id="location"', b.page)

    def test_an_agent_without_an_extension_still_ends_the_call(self):
        for page, button in (("", "end"), ("complainbtn", "back"), ("reservebtn", "back")):
            b = customer("03001234567", agent="agent2")
            b.post("Button3")
            if page:
                b.post(page)
            without_extension(self)
            b.post(button)
            self.assertIn('id="location"', b.page)
            self.doCleanups()


if __name__ == "__main__":
    unittest.main()
