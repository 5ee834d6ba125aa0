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

-- ===== Moves (moves issue) =====

-- ===== Cubing (cubing issue) =====

-- ===== Surveys (trailer-activity issues) =====

INSERT INTO SURVEYQUESTION VALUES
  (1, 'TLR-CLN', 'Trailer Clean', 'BOLYN', 'CKITM'),
  (2, 'TLR-DMG', 'Trailer Free Of Damage', 'BOLYN', 'CKITM'),
  (3, 'FRT-SEC', 'Freight Secured', 'BOLYN', 'CKITM'),
  (4, 'LOD-QLY', 'Load Quality', 'RB05', 'RDITM'),
  (5, 'TLR-STS-ROAD', 'Trailer Setup Complete', 'BOLYN', 'CKITM'),
  (6, 'TLR-STS-CITY', 'Trailer Status Verified', 'BOLYN', 'CKITM'),
  (7, 'SEAL-APL', 'Seal Applied', 'BOLYN', 'FINAL'),
  (8, 'DOC-CMP', 'Paperwork Complete', 'BOLYN', 'FINAL');
INSERT INTO SURVEYACTIONQUESTION (ACTIONCODE, SURVEYQUESTIONID, SORTORDER, ISREQUIRED) VALUES
  ('MS-OPN-UNL-TLR', 1, 1, 'Y'), ('MS-OPN-UNL-TLR', 2, 2, 'Y'), ('MS-OPN-UNL-TLR', 4, 3, 'N'),
  ('MS-CLS-UNL-TLR', 1, 1, 'Y'), ('MS-CLS-UNL-TLR', 3, 2, 'Y'), ('MS-CLS-UNL-TLR', 4, 3, 'N'),
  ('MS-OPN-LOD-TLR', 5, 1, 'Y'), ('MS-OPN-LOD-TLR', 6, 2, 'Y'), ('MS-OPN-LOD-TLR', 1, 3, 'Y'), ('MS-OPN-LOD-TLR', 2, 4, 'Y'),
  ('MS-FLP-UNL-TLR', 1, 1, 'Y'), ('MS-FLP-UNL-TLR', 2, 2, 'Y'),
  ('MS-HRC-LOD-TLR', 3, 1, 'Y'), ('MS-HRC-LOD-TLR', 4, 2, 'N'), ('MS-HRC-LOD-TLR', 7, 3, 'Y'), ('MS-HRC-LOD-TLR', 8, 4, 'Y');
INSERT INTO SURVEYCONTROL (ACTIONCODE, TYPECODE, CATEGORYCODE, ANSWERTEXT1, ANSWERTEXT2, ANSWERTEXT3, ANSWERTEXT4, ANSWERTEXT5) VALUES
  ('MS-OPN-UNL-TLR', 'BOLYN', 'CKITM', 'YES', 'NO', '', '', ''), ('MS-OPN-UNL-TLR', 'RB05', 'RDITM', '1', '2', '3', '4', '5'),
  ('MS-CLS-UNL-TLR', 'BOLYN', 'CKITM', 'YES', 'NO', '', '', ''), ('MS-CLS-UNL-TLR', 'RB05', 'RDITM', '1', '2', '3', '4', '5'),
  ('MS-OPN-LOD-TLR', 'BOLYN', 'CKITM', 'YES', 'NO', '', '', ''),
  ('MS-FLP-UNL-TLR', 'BOLYN', 'CKITM', 'YES', 'NO', '', '', ''),
  ('MS-HRC-LOD-TLR', 'BOLYN', 'CKITM', 'YES', 'NO', '', '', ''), ('MS-HRC-LOD-TLR', 'RB05', 'RDITM', '1', '2', '3', '4', '5'),
  ('MS-HRC-LOD-TLR', 'BOLYN', 'FINAL', 'YES', 'NO', '', '', '');
-- Central dispatch has set up trailer 530903 at Springfield for Shelbyville (door 9 opens as a road load)
INSERT INTO TRAILERSETUP VALUES ('530903', 10, 20, 'A');
-- A load must be cubed before it is hard closed
INSERT INTO RULECODE VALUES ('CUBE', 'MST-CUB-CLS', 'Y', NULL);

-- ===== Door definitions, templates, manifests and bills =====

-- Trailer pages (survey helper): door 7 STRIP pending (open unload), door 8 STRIP open with bills left
-- on board (close unload, flip), door 9 LOAD pending with an empty trailer (open load), door 10 LOAD open
-- (soft close, reverse, hard close). Manifests 901-903, bills 9501-9512, template 901.
INSERT INTO LOCATION (ID, FACILITYID, LOCATIONNUMBER, DOORORBAY, SUBLOCSHORTDESC, LOCATIONACTIVITYCODE, ACTIVITYSTATUSCODE, UNIT, ATDOORDEFINITIONID, MANIFESTID, UPDATETIMESTAMP) VALUES
  (1007, 10, 7, 'D', 'East', 'STRIP', 'P', '530901', 901, 901, '2026-12-13-06.00.00.000000'),
  (1008, 10, 8, 'D', 'East', 'STRIP', 'O', '530902', 902, 902, '2026-12-13-06.00.00.000000'),
  (1009, 10, 9, 'D', 'East', 'LOAD', 'P', '530903', 903, 0, '2026-12-13-06.00.00.000000'),
  (1010, 10, 10, 'D', 'East', 'LOAD', 'O', '530904', 904, 903, '2026-12-13-06.00.00.000000');
INSERT INTO TEMPLATEHEADER VALUES (901, 10, 'SHV ROAD', 'Road load to Shelbyville', 'LINEHAUL', 1, 'LOAD', 20, '', 0, 1, '18:00');
INSERT INTO PROFILEDEFINITION (ID, LOCATIONID, STACKPOSITION, DEFINITIONACTION, LOADTYPEID, TEMPLATEHEADERID, USEDISPLAY, UNIT, DESTINATIONFACILITYID, CUTTIME, UPDATETIMESTAMP) VALUES
  (901, 1007, 0, 'STRIP', 1, 0, 'Unload', '530901', 0, '00:00', '2026-12-13-06.00.00.000000'),
  (902, 1008, 0, 'STRIP', 1, 0, 'Unload', '530902', 0, '00:00', '2026-12-13-06.00.00.000000'),
  (903, 1009, 0, 'LOAD', 1, 901, 'SHV ROAD', '530903', 20, '18:00', '2026-12-13-06.00.00.000000'),
  (904, 1010, 0, 'LOAD', 1, 901, 'SHV ROAD', '530904', 20, '18:00', '2026-12-13-06.00.00.000000');
INSERT INTO EQUIPMENT (ID, UNIT, EQUIPMENTCATEGORY, TRAILERTYPEID, TRAILERLENGTH, CURRENTFACILITYID, OWNERFACILITYID, LOCALUNITSTATUS, LOCATIONID, MANIFESTID, UPDATETIMESTAMP) VALUES
  (901, '530901', 'TRL', 1, 53, 10, 20, 'LOADED', 1007, 901, '2026-12-13-06.00.00.000000'),
  (902, '530902', 'TRL', 1, 53, 10, 20, 'LOADED', 1008, 902, '2026-12-13-06.00.00.000000'),
  (903, '530903', 'TRL', 1, 53, 10, 10, 'EMPTY', 1009, 0, '2026-12-13-06.00.00.000000'),
  (904, '530904', 'TRL', 1, 53, 10, 10, 'AVAIL', 1010, 903, '2026-12-13-06.00.00.000000');
INSERT INTO MANIFEST (ID, MANIFESTNUMBER, MANIFESTCLASS, LOADTYPEID, ORIGINID, DESTINATIONID, CURRENTID, UNIT, LOCATIONID, ATDOORDEFINITIONID, MANIFESTSTATUSCODE, UPDATETIMESTAMP) VALUES
  (901, '000901', 'ROAD', 1, 20, 10, 10, '530901', 1007, 901, 'O', '2026-12-13-06.00.00.000000'),
  (902, '000902', 'ROAD', 1, 20, 10, 10, '530902', 1008, 902, 'O', '2026-12-13-06.00.00.000000'),
  (903, '000903', 'ROAD', 1, 10, 20, 10, '530904', 1010, 904, 'O', '2026-12-13-06.00.00.000000');
INSERT INTO BILL (ID, BILLNUMBER, ORIGINFACILITYID, DESTINATIONFACILITYID, CURRENTFACILITYID, SHIPPERLINE, CONSIGNEELINE, HANDLINGUNITS, WEIGHT, BILLSTATUS, DUEDATETIME, UPDATETIMESTAMP) VALUES
  (9501, '9550000001', 20, 10, 10, 'Acme Tools', 'Kwik Mart', 2, 800, 'I', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9502, '9550000002', 20, 10, 10, 'Acme Tools', 'Moe Tavern', 1, 350, 'I', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9503, '9550000003', 20, 10, 10, 'Globex', 'Power Plant', 4, 2100, 'I', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9504, '9550000004', 20, 10, 10, 'Globex', 'Kwik Mart', 1, 120, 'I', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9505, '9550000005', 20, 10, 10, 'Duff', 'Moe Tavern', 3, 1500, 'I', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9506, '9550000006', 20, 10, 10, 'Duff', 'Barney', 1, 90, 'I', '2026-12-15-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9507, '9550000007', 20, 30, 10, 'Duff', 'Capitol Bar', 2, 700, 'I', '2026-12-16-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9508, '9550000008', 20, 30, 10, 'Globex', 'Capital Mall', 2, 640, 'I', '2026-12-16-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9509, '9550000009', 10, 20, 10, 'Kwik Mart', 'Shelby Foods', 1, 400, 'A', '2026-12-14-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9510, '9550000010', 10, 20, 10, 'Kwik Mart', 'Shelby Tools', 2, 900, 'A', '2026-12-14-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9511, '9550000011', 10, 20, 10, 'Power Plant', 'Shelby Power', 5, 3000, 'A', '2026-12-14-17.00.00.000000', '2026-12-13-06.00.00.000000'),
  (9512, '9550000012', 10, 20, 10, 'Moe Tavern', 'Shelby Inn', 1, 150, 'A', '2026-12-14-17.00.00.000000', '2026-12-13-06.00.00.000000');
INSERT INTO MANIFESTDETAIL (ID, MANIFESTID, BILLID, DETAILSTATUS, HANDLINGUNITS, WEIGHT, ISLEAVEONBOARD, UPDATETIMESTAMP) VALUES
  (9501, 901, 9501, 'L', 2, 800, 'N', '2026-12-13-06.00.00.000000'),
  (9502, 901, 9502, 'L', 1, 350, 'N', '2026-12-13-06.00.00.000000'),
  (9503, 901, 9503, 'L', 4, 2100, 'N', '2026-12-13-06.00.00.000000'),
  (9504, 901, 9504, 'L', 1, 120, 'N', '2026-12-13-06.00.00.000000'),
  (9505, 902, 9505, 'U', 3, 1500, 'N', '2026-12-13-06.00.00.000000'),
  (9506, 902, 9506, 'U', 1, 90, 'N', '2026-12-13-06.00.00.000000'),
  (9507, 902, 9507, 'L', 2, 700, 'Y', '2026-12-13-06.00.00.000000'),
  (9508, 902, 9508, 'L', 2, 640, 'N', '2026-12-13-06.00.00.000000'),
  (9509, 903, 9509, 'L', 1, 400, 'N', '2026-12-13-06.00.00.000000'),
  (9510, 903, 9510, 'L', 2, 900, 'N', '2026-12-13-06.00.00.000000'),
  (9511, 903, 9511, 'L', 5, 3000, 'N', '2026-12-13-06.00.00.000000'),
  (9512, 903, 9512, 'L', 1, 150, 'N', '2026-12-13-06.00.00.000000');
