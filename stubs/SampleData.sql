-- Sample content of the stand-in data server: a small terminal to try the program with.
-- Load it into a new database (see README): the program applies the schema first.
-- Operators: SUP1 (two roles) and CLERK1 (one role); both passwords are 'dock' (stored as SHA-512).

-- ===== Organisation, profiles and reference lists =====

INSERT INTO REGION VALUES (1, 1, 'EAST', 'East Region'), (2, 1, 'WEST', 'West Region');
INSERT INTO FACILITY VALUES
  (10, '0042', 'Springfield', 'SPF', 'Y', 'Y'),
  (20, '0077', 'Shelbyville', 'SHV', 'Y', 'Y'),
  (30, '0013', 'Capital City', 'CAP', 'N', 'Y');
INSERT INTO FACILITYREGION VALUES (10, 1), (20, 1), (30, 2);
INSERT INTO SHIFT VALUES (1, 'DAY'), (2, 'NIGHT');
INSERT INTO ROLE VALUES (1, 'Dock Supervisor', 'Y'), (2, 'Dock Clerk', 'Y');
INSERT INTO PROFILE VALUES
  (100, 'SUP1', 'Sam Super', 'f380459b11dc222ba02366f1705de8b2b42d61160cb73668de9a76755822b089c66ef1ea1fca1a22f62ef292fed2397fcde15384e48b261e2fea425516e6be4b', 1234, 'Y', 'A', 0),
  (101, 'CLERK1', 'Carla Clerk', 'f380459b11dc222ba02366f1705de8b2b42d61160cb73668de9a76755822b089c66ef1ea1fca1a22f62ef292fed2397fcde15384e48b261e2fea425516e6be4b', 4321, 'Y', 'A', 0);
INSERT INTO PROFILEROLE VALUES
  (500, 100, 1, 10, 1, 1, 'Y', 'Y'),
  (501, 100, 1, 30, 2, 2, 'N', 'Y'),
  (502, 101, 2, 10, 1, 1, 'Y', 'Y');
INSERT INTO LOCATIONACTIVITY VALUES ('LOAD', 'Load', 'Load', 1), ('STRIP', 'Strip', 'Strip', 2), ('STAGE', 'Stage', 'Stage', 3);
INSERT INTO ACTIVITYSTATUS VALUES ('O', 'Open'), ('S', 'Soft Closed'), ('C', 'Closed'), ('P', 'Pending');
INSERT INTO LOADTYPE VALUES (1, 'ROAD', 'Road', 'Road Load', 1), (2, 'CITY', 'City', 'City Load', 2), (3, 'TRAP', 'Trap', 'Trap Load', 3);
INSERT INTO TRAILERTYPE VALUES (1, 'VAN', 'Dry Van', 'VAN'), (2, 'PUP', 'Pup Trailer', 'PUP');
INSERT INTO EQUIPMENTCATEGORY VALUES ('TRL', 'Trailer'), ('STR', 'Straight Truck');
INSERT INTO UNITSTATUS VALUES
  ('ALL', 'All', 'LOAD', 0), ('EMPTY', 'Empty', 'LOAD', 1), ('AVAIL', 'Available', 'LOAD', 2),
  ('ALL', 'All', 'STRIP', 0), ('LOADED', 'Loaded', 'STRIP', 1), ('ARRIVED', 'Arrived', 'STRIP', 2);
INSERT INTO TEMPLATESCOPE VALUES ('LOCAL', 'Local', 1), ('LINEHAUL', 'Linehaul', 2), ('BOTH', 'Both', 3);
INSERT INTO RULECODE VALUES ('YARD', 'YM-RTV-RTY', NULL, 3), ('MBLOD', 'ALW-CTY-STY-LOD', 'Y', NULL), ('MBLOD', 'ALW-ROD-STY-LOD', 'N', NULL);
-- Sign-on: wrong passwords allowed before a profile is locked (FMA0060)
INSERT INTO RULECODE VALUES ('LOGIN', 'MAX-SGN-ATT', NULL, 3);
-- The frame's action list: the supervisor role has every action, the clerk a few
INSERT INTO ACTION (ID, ACTIONCODE, ACTIONDESCRIPTION, ROLESOURCE, SEQUENCE) VALUES
  (1, 'MS-ACT-SEARCH', 'Activity Search', 'MOBSP', 1),
  (2, 'MS-HLD-ACT-LOC', 'Hold Active Location', 'MOBSP', 2),
  (3, 'MS-RLS-HLD-LOC', 'Release Held Location', 'MOBSP', 3),
  (4, 'MS-OPN-UNL-TLR', 'Open Unload Trailer', 'MOBSP', 4),
  (5, 'MS-CLS-UNL-TLR', 'Close Unload Trailer', 'MOBSP', 5),
  (6, 'MS-OPN-LOD-TLR', 'Open Load Trailer', 'MOBSP', 6),
  (7, 'MS-SET-TLR-CUB', 'Set Trailer Cube', 'MOBSP', 7),
  (8, 'MS-SFC-LOD-TLR', 'Soft Close Load Trailer', 'MOBSP', 8),
  (9, 'MS-HRC-LOD-TLR', 'Hard Close Load Trailer', 'MOBSP', 9),
  (10, 'MS-RVS-SFC-LOD', 'Reverse Soft Close Load', 'MOBSP', 10);
INSERT INTO ROLEACTION VALUES
  (1, 1), (1, 2), (1, 3), (1, 4), (1, 5), (1, 6), (1, 7), (1, 8), (1, 9), (1, 10),
  (2, 1), (2, 4), (2, 5), (2, 6);

-- ===== Doors, bays and trailers at Springfield =====

INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, SUBLOCSHORTDESC, LOCATIONACTIVITYCODE, ACTIVITYSTATUSCODE, UNIT, UPDATETIMESTAMP) VALUES
  (1001, 10, 1, 'D', 'North', NULL, NULL, '*None', '2026-12-13-06.00.00.000000'),
  (1002, 10, 2, 'D', 'North', NULL, NULL, '*None', '2026-12-13-06.00.00.000000'),
  (1003, 10, 3, 'D', 'North', NULL, NULL, '*None', '2026-12-13-06.00.00.000000'),
  (1004, 10, 4, 'D', 'South', NULL, NULL, '*None', '2026-12-13-06.00.00.000000'),
  (1005, 10, 5, 'D', 'South', NULL, NULL, '*None', '2026-12-13-06.00.00.000000'),
  (1006, 10, 6, 'D', 'South', NULL, NULL, '*None', '2026-12-13-06.00.00.000000'),
  (1101, 10, 1, 'B', 'Bay', NULL, NULL, '*None', '2026-12-13-06.00.00.000000'),
  (1102, 10, 2, 'B', 'Bay', NULL, NULL, '*None', '2026-12-13-06.00.00.000000'),
  (2001, 20, 1, 'D', 'Main', NULL, NULL, '*None', '2026-12-13-06.00.00.000000');
INSERT INTO EQUIPMENT (ID, UNIT, EQUIPMENTCATEGORY, TRAILERTYPEID, TRAILERLENGTH, CURRENTFACILITYID, OWNERFACILITYID, LOCALUNITSTATUS, UPDATETIMESTAMP) VALUES
  (1, '530101', 'TRL', 1, 53, 10, 10, 'EMPTY', '2026-12-13-06.00.00.000000'),
  (2, '530102', 'TRL', 1, 53, 10, 10, 'EMPTY', '2026-12-13-06.00.00.000000'),
  (3, '280201', 'TRL', 2, 28, 10, 10, 'AVAIL', '2026-12-13-06.00.00.000000'),
  (4, '530103', 'TRL', 1, 53, 10, 20, 'LOADED', '2026-12-13-06.00.00.000000'),
  (5, '530104', 'TRL', 1, 53, 20, 20, 'ARRIVED', '2026-12-13-06.00.00.000000');

-- ===== Alerts and held locations (alert issue) =====

-- ===== Messages (message issue) =====

INSERT INTO MESSAGE (FROMPROFILEID, TOPROFILEID, FACILITYID, SUBJECT, BODY, CREATETIMESTAMP) VALUES
  (100, 101, 10, 'Door 3', 'Please strip the trailer at door 3 first.', '2026-12-13-07.30.00.000000');

-- ===== Moves (moves issue) =====

-- Bills 9001-9003 are the moves' own (other sections use other IDs)
INSERT INTO BILL (ID, BILLNUMBER, ORIGINFACILITYID, DESTINATIONFACILITYID, CURRENTFACILITYID, SHIPPERLINE, CONSIGNEELINE, HANDLINGUNITS, WEIGHT, BILLSTATUS, DUEDATETIME, UPDATETIMESTAMP) VALUES
  (9001, '9990000001', 20, 10, 10, 'Acme Tools', 'Springfield Hardware', 4, 1200, 'A', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9002, '9990000002', 10, 20, 10, 'Springfield Mill', 'Shelbyville Foods', 2, 800, 'A', '2026-12-16-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9003, '9990000003', 10, 30, 10, 'Springfield Mill', 'Capital Office Supply', 6, 2100, 'P', '2026-12-17-17.00.00.000000', '2026-12-13-06.00.00.000000');
INSERT INTO MOVE (FACILITYID, LOCATIONID, BILLID, TRANSACTIONTYPE, WORKER, HANDLINGUNITS, MOVETIMESTAMP) VALUES
  (10, 1001, 9001, 'PICK', 'FORK07', 4, '2026-12-12-22.15.00.000000'),
  (10, 1101, 9001, 'DROP', 'FORK07', 4, '2026-12-12-22.25.00.000000'),
  (10, 1101, 9002, 'PICK', 'FORK12', 2, '2026-12-13-06.40.00.000000'),
  (10, 1002, 9002, 'DROP', 'FORK12', 2, '2026-12-13-06.50.00.000000'),
  (10, 1002, 9003, 'WEIGH', 'FORK07', 6, '2026-12-13-07.10.00.000000');

-- ===== Cubing (cubing issue) =====

-- ===== Surveys (trailer-activity issues) =====

-- ===== Door definitions, templates, manifests and bills =====
