-- Tables the pages query (SQL Server dialect; the stand-in in stubs/sqlserver runs it on SQLite).
CREATE TABLE Shop (shopno varchar(20), shopname varchar(100), branchid int);
CREATE TABLE Customer (cid int IDENTITY(1,1) PRIMARY KEY, firstname varchar(50), lastname varchar(50),
  phone varchar(20), phone2 varchar(20), city int, description varchar(500), address varchar(500),
  area int, brancharea int, branch int, ref varchar(20));
CREATE TABLE tbl_city (city_id int, city_name varchar(50));
CREATE TABLE tbl_area (area_id int, area_name varchar(50), city_id int);
CREATE TABLE tbl_brancharea (brancharea_id int, brancharea_name varchar(50));
CREATE TABLE tbl_branch (branch_id int, branch_name varchar(50), last_oid int, last_cid int, last_rid int,
  updated datetime, updated2 datetime, updated3 datetime, printen bit, printip varchar(50), printname varchar(50));
CREATE TABLE branch_concat (area_id int, brancharea_id int, branch_id int, min_delivery int,
  delivery_charge int, delivery_time int);
CREATE TABLE category (catid int, catname varchar(50), branchid int, Isdeal bit);
CREATE TABLE subcategory (subcatid int, subcatname varchar(50));
CREATE TABLE item (itemid int, itemname varchar(50));
CREATE TABLE Unit (unitid int, unitsize varchar(50), price int, available bit);
CREATE TABLE concat (catid int, subcatid int, itemid int, unitid int);
CREATE TABLE Deals (did int, dealname varchar(50), price int, description varchar(500), Isavailable bit);
CREATE TABLE deal_opt (optid int, optionA varchar(50), optionB varchar(50));
CREATE TABLE deal_concat (did int, catid int, optid int);
CREATE TABLE [Order] (oid int, ordername int, ordertime datetime, pending bit, closed bit, orderbranch int,
  description varchar(1000), pickup bit, agent varchar(50));
CREATE TABLE Orderdetail (itemname varchar(50), unitsize varchar(50), optA varchar(50), optB varchar(50),
  price int, qty int, instruction varchar(500), oid int, orderbranch int, ordertime datetime);
CREATE TABLE complaints (cid int, name varchar(100), phone varchar(20), type varchar(50), priority varchar(20),
  description varchar(1000), oid int, initiate bit, process bit, resolved bit, closed bit, branchid int,
  inittime datetime, agent varchar(50));
CREATE TABLE Complain (phone varchar(20), location varchar(20), description varchar(1000), time datetime);
CREATE TABLE reservation (rid int, name varchar(100), cli varchar(20), date datetime, guest int, child int,
  chairqty int, citizen int, wheelchairqty int, smoking bit, type varchar(50), description varchar(1000),
  branchid int, reservetime datetime, approved bit, finished bit, agent varchar(50));
CREATE TABLE Users (username varchar(50), Email varchar(50));
CREATE TABLE call_log (cli varchar(20), did varchar(20), ext varchar(20), notify bit, endcall bit,
  time1 datetime, time2 datetime);
CREATE TABLE PrintServer (printip varchar(50), printname varchar(50), filename varchar(50), date varchar(10),
  notify bit, isorder bit, iscomplaint bit, isreservation bit);
