-- The least sample data that lets every job run.
INSERT INTO tbl_branch VALUES (1, 'Gulberg', 0, 0, 0, NULL, NULL, NULL, 1, '127.0.0.1', 'gulberg'),
  (2, 'Clifton', 0, 0, 0, NULL, NULL, NULL, 0, '', '');
INSERT INTO Shop VALUES ('0421111111', 'Pizza Corner', 1), ('0212222222', 'Burger House', 2);
INSERT INTO tbl_city VALUES (1, 'Lahore'), (2, 'Karachi');
INSERT INTO tbl_area VALUES (1, 'Gulberg', 1), (2, 'Model Town', 1), (3, 'Clifton', 2);
INSERT INTO tbl_brancharea VALUES (1, 'Gulberg Main Boulevard'), (2, 'Model Town Park'), (3, 'Clifton Block 5');
INSERT INTO branch_concat VALUES (1, 1, 1, 500, 50, 30), (2, 2, 1, 800, 80, 45), (3, 3, 2, 600, 60, 40);
INSERT INTO category VALUES (1, 'Pizza', 1, 0), (2, 'Pizza Deals', 1, 1), (3, 'Burgers', 2, 0), (4, 'Burger Deals', 2, 1);
INSERT INTO subcategory VALUES (1, 'Classic'), (2, 'Special'), (3, 'Beef'), (4, 'Chicken');
INSERT INTO item VALUES (1, 'Margherita'), (2, 'Pepperoni'), (3, 'Tikka'), (4, 'Fajita'),
  (5, 'Smash'), (6, 'Double Beef'), (7, 'Zinger'), (8, 'Grilled');
INSERT INTO Unit VALUES (1, 'Small', 300, 1), (2, 'Large', 600, 1), (3, 'Small', 350, 1), (4, 'Large', 700, 1),
  (5, 'Single', 250, 1), (6, 'Meal', 450, 1);
-- every subcategory has two items and every item two units, so each list can be changed
INSERT INTO concat VALUES (1, 1, 1, 1), (1, 1, 1, 2), (1, 1, 2, 3), (1, 1, 2, 4),
  (1, 2, 3, 1), (1, 2, 3, 2), (1, 2, 4, 3), (1, 2, 4, 4),
  (3, 3, 5, 5), (3, 3, 5, 6), (3, 3, 6, 5), (3, 3, 6, 6),
  (3, 4, 7, 5), (3, 4, 7, 6), (3, 4, 8, 5), (3, 4, 8, 6);
INSERT INTO Deals VALUES (1, 'Family Deal', 1500, 'Two large pizzas and a drink', 1), (2, 'Solo Deal', 500, 'One small pizza and a drink', 1),
  (3, 'Burger Duo', 900, 'Two burgers and fries', 1), (4, 'Burger Solo', 450, 'One burger and a drink', 1);
INSERT INTO deal_opt VALUES (1, 'Margherita', 'Cola'), (2, 'Pepperoni', 'Lemonade'), (3, 'Zinger', 'Cola'), (4, 'Double Beef', 'Lemonade');
INSERT INTO deal_concat VALUES (1, 2, 1), (1, 2, 2), (2, 2, 1), (2, 2, 2), (3, 4, 3), (3, 4, 4), (4, 4, 3), (4, 4, 4);
INSERT INTO Users VALUES ('agent1', '101'), ('agent2', '102');
INSERT INTO Customer (firstname, lastname, phone, phone2, city, description, address, area, brancharea, branch, ref)
  VALUES ('Ali', 'Khan', '03001234567', '03007654321', 1, 'Ring twice', '12 Main Boulevard Gulberg', 1, 1, 1, '0421111111');
INSERT INTO Customer (firstname, lastname, phone, phone2, city, description, address, area, brancharea, branch, ref)
  VALUES ('Sara', 'Ahmed', '03211112222', '', 2, '', '5 Sea View Clifton', 3, 3, 2, '0212222222');
