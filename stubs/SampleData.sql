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

INSERT INTO ALERTCLASS VALUES (1, 'Misload', 1), (2, 'Exception', 2), (3, 'Close', 3), (4, 'Cut', 4),
  (5, 'Hot', 5), (6, 'Held', 6), (7, 'Scale', 7), (9, 'Conflict', 8);
INSERT INTO ALERTTYPE VALUES ('MIS-LOAD', 1, 'Bill Misloaded'), ('OSD-EXCP', 2, 'OS&D Exception'), ('CLS-LATE', 3, 'Late Close'),
  ('CUT-MISS', 4, 'Missed Cut Time'), ('HOT-BILL', 5, 'Hot Bill Waiting'), ('HOLD-LOCN', 6, 'Location Held'),
  ('SCALE-WGT', 7, 'Weight Variance'), ('DOOR-CONF', 9, 'Door Conflict');
INSERT INTO ALERTREASON VALUES
  (1, 10, 'HOLD-LOCN', 'OPEN', 'Safety Issue', 'Safety issue at door', 'SAFETY', 1),
  (2, 10, 'HOLD-LOCN', 'OPEN', 'Dock Plate Broken', 'Dock plate broken', 'MAINT', 2),
  (3, 10, 'HOLD-LOCN', 'OPEN', 'Door Damaged', 'Door damaged', 'MAINT', 3),
  (4, 11, 'HOLD-LOCN', 'CLOSE', 'Safety Cleared', 'Safety issue cleared', 'SAFETY', 1),
  (5, 11, 'HOLD-LOCN', 'CLOSE', 'Repaired', 'Repaired by maintenance', 'MAINT', 2),
  (6, 11, 'HOLD-LOCN', 'CLOSE', 'Released', 'Released by supervisor', '*', 3),
  (7, 21, 'MIS-LOAD', 'CLOSE', 'Bill Reloaded', 'Bill moved to the right trailer', '*', 1),
  (8, 21, 'MIS-LOAD', 'CLOSE', 'Already Updated', 'Confirm bill already updated', '*', 2),
  (9, 51, 'HOT-BILL', 'CLOSE', 'Loaded', 'Hot bill loaded', '*', 1),
  (10, 91, 'DOOR-CONF', 'CLOSE', 'Resolved', 'Conflict resolved', '*', 1);
INSERT INTO ALERT (ID, FACILITYID, ALERTCODE, LOCATIONID, UNIT, BILLNUMBER, ALERTSTATUS, OPENREASONID, OPENPROFILEID, OPENTIMESTAMP, CLOSEREASONID, CLOSEPROFILEID, CLOSETIMESTAMP) VALUES
  (1, 10, 'MIS-LOAD', 1002, '530101', '1000000017', 'O', 0, 0, '2026-12-13-06.10.00.000000', 0, 0, NULL),
  (2, 10, 'HOT-BILL', 1001, '', '1000000025', 'O', 0, 0, '2026-12-13-06.20.00.000000', 0, 0, NULL),
  (3, 10, 'HOT-BILL', 1003, '', '1000000033', 'O', 0, 0, '2026-12-13-06.25.00.000000', 0, 0, NULL),
  (4, 10, 'HOLD-LOCN', 1006, '', '', 'O', 2, 100, '2026-12-13-06.30.00.000000', 0, 0, NULL),
  (5, 10, 'MIS-LOAD', 1004, '530102', '1000000041', 'C', 0, 0, '2026-12-13-05.00.00.000000', 7, 100, '2026-12-13-05.30.00.000000'),
  (6, 10, 'DOOR-CONF', 1005, '', '', 'O', 0, 0, '2026-12-13-06.40.00.000000', 0, 0, NULL);
UPDATE LOCATION SET ISHELD = 'Y' WHERE ID = 1006;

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

-- Four sections per trailer, 8 ft high and wide inside; SECTIONCUBE = SECTIONFEET x 8 x 8
INSERT INTO TRAILERSPEC VALUES
  (28, 4, 7, 8, 8, 448, 1792),
  (40, 4, 10, 8, 8, 640, 2560),
  (45, 4, 11.25, 8, 8, 720, 2880),
  (48, 4, 12, 8, 8, 768, 3072),
  (53, 4, 13.25, 8, 8, 848, 3392);

-- ===== Surveys (trailer-activity issues) =====

-- ===== Door definitions, templates, manifests and bills =====

-- Manifests: trailer 530103 (from Shelbyville) is being stripped at door 5, trailer 530102 is being loaded
-- at door 6 for Capital City; 603 is an old void manifest of 530103. Bill 7001 is on a forklift.
UPDATE LOCATION SET LOCATIONACTIVITYCODE = 'STRIP', ACTIVITYSTATUSCODE = 'O', UNIT = '530103', MANIFESTID = 601 WHERE ID = 1005;
UPDATE LOCATION SET LOCATIONACTIVITYCODE = 'LOAD', ACTIVITYSTATUSCODE = 'O', UNIT = '530102', MANIFESTID = 602 WHERE ID = 1006;
UPDATE EQUIPMENT SET LOCATIONID = 1005, MANIFESTID = 601 WHERE UNIT = '530103';
UPDATE EQUIPMENT SET LOCATIONID = 1006, MANIFESTID = 602, LOCALUNITSTATUS = 'AVAIL' WHERE UNIT = '530102';
INSERT INTO MANIFEST (ID, MANIFESTNUMBER, MANIFESTCLASS, LOADTYPEID, ORIGINID, DESTINATIONID, CURRENTID, UNIT, LOCATIONID, MANIFESTSTATUSCODE, ISACTIVE, SEAL, UPDATETIMESTAMP) VALUES
  (601, '42060101', 'ROAD', 1, 20, 10, 10, '530103', 1005, 'C', 'Y', '7001', '2026-12-13-06.00.00.000000'),
  (602, '42060201', 'CITY', 2, 10, 30, 10, '530102', 1006, 'O', 'Y', '', '2026-12-13-06.00.00.000000'),
  (603, '42060301', 'ROAD', 1, 20, 10, 10, '530103', 0, 'V', 'N', '', '2026-12-12-06.00.00.000000');
INSERT INTO BILL (ID, BILLNUMBER, ORIGINFACILITYID, DESTINATIONFACILITYID, CURRENTFACILITYID, SHIPPERLINE, CONSIGNEELINE, HANDLINGUNITS, WEIGHT, ISPRIORITY, ISTIMECRITICAL, ISHAZMAT, DUEDATETIME, UPDATETIMESTAMP) VALUES
  (7001, '7770000001', 20, 10, 10, 'Acme Tools', 'Springfield Hardware', 3, 1200, 'N', 'Y', 'N', '2026-12-14-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (7002, '7770000002', 20, 10, 10, 'Acme Tools', 'Kwik Mart', 2, 640, 'Y', 'N', 'N', '2026-12-14-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (7003, '7770000003', 20, 30, 10, 'Duff Brewing', 'Capital Pub', 6, 2400, 'N', 'N', 'N', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (7004, '7770000004', 20, 30, 10, 'Duff Brewing', 'Capital Grocers', 4, 1800, 'N', 'N', 'Y', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (7005, '7770000005', 20, 10, 10, 'Acme Tools', 'Lard Lad', 1, 150, 'N', 'N', 'N', '2026-12-14-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (7006, '7770000006', 10, 30, 10, 'Springfield Nuclear', 'Capital Power', 5, 3100, 'N', 'N', 'Y', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (7007, '7770000007', 10, 30, 10, 'Kwik Mart', 'Capital Kwik', 2, 420, 'N', 'N', 'N', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (7008, '7770000008', 10, 30, 10, 'Lard Lad', 'Capital Donuts', 3, 900, 'Y', 'N', 'N', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000');
INSERT INTO MANIFESTDETAIL (MANIFESTID, BILLID, DETAILSTATUS, HANDLINGUNITS, WEIGHT, ISLOCKED, ISLEAVEONBOARD, UPDATETIMESTAMP) VALUES
  (601, 7001, 'L', 3, 1200, 'N', 'N', '2026-12-13-06.00.00.000000'),
  (601, 7002, 'U', 2, 640, 'N', 'N', '2026-12-13-06.00.00.000000'),
  (601, 7003, 'L', 6, 2400, 'N', 'Y', '2026-12-13-06.00.00.000000'),
  (601, 7004, 'L', 4, 1800, 'Y', 'N', '2026-12-13-06.00.00.000000'),
  (601, 7005, 'L', 1, 150, 'N', 'N', '2026-12-13-06.00.00.000000'),
  (602, 7006, 'L', 5, 3100, 'N', 'N', '2026-12-13-06.00.00.000000'),
  (602, 7007, 'L', 2, 420, 'Y', 'N', '2026-12-13-06.00.00.000000'),
  (602, 7008, 'P', 3, 900, 'N', 'N', '2026-12-13-06.00.00.000000');
-- Bill flags (BILLFLAG, shared with the bill pages)
INSERT INTO BILLFLAG (BILLID, FLAGCODE, FLGCDESHORTDESCRIPTION) VALUES
  (7001, 'APPT', 'Appointment'), (7004, 'HAZ', 'Hazardous'), (7004, 'LIFT', 'Lift Gate'), (7006, 'HAZ', 'Hazardous'), (7008, 'APPT', 'Appointment');
INSERT INTO MANIFESTEQUIPMENT (MANIFESTID, MISCEQUIPSHORTDESC, QUANTITY) VALUES (601, 'Straps', 6), (601, 'Load Bars', 2), (602, 'Pallet Jack', 1);
INSERT INTO MOVE (FACILITYID, LOCATIONID, BILLID, TRANSACTIONTYPE, WORKER, HANDLINGUNITS, MOVETIMESTAMP) VALUES
  (10, 1005, 7001, 'PICK', 'CLERK1', 3, '2026-12-13-07.40.00.000000'),
  (10, 1005, 7002, 'PICK', 'CLERK1', 2, '2026-12-13-07.30.00.000000'),
  (10, 1101, 7002, 'DROP', 'CLERK1', 2, '2026-12-13-07.35.00.000000');
