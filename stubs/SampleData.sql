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

-- ===== Door definitions, templates, manifests and bills =====

-- ===== Door definitions and templates (location issue) =====
-- Door 001 loads for Shelbyville (trailer 530101 at the door, to be loaded; an unload stacked behind),
-- 002 loads for Capital City (trailer 530102 still in the yard: "Bring Trailer To Dock"),
-- 003 unloads 530103 (at the door, to be unloaded), 004 has trailer 280201 without a definition.

INSERT INTO LOCALMANIFESTTYPE VALUES (1, 'P&D'), (2, 'Shuttle');
INSERT INTO TEMPLATEHEADER VALUES
  (1, 10, 'SHV ROAD', 'Springfield to Shelbyville road', 'LINEHAUL', 1, 'LOAD', 20, 'H', 0, 1, '18:00'),
  (2, 10, 'CAP ROAD', 'Springfield to Capital City road', 'BOTH', 1, 'LOAD', 30, '', 0, 1, '19:30'),
  (3, 10, 'SPF CITY', 'Springfield city deliveries', 'LOCAL', 2, 'LOAD', 10, '', 1, 2, '07:00');
INSERT INTO PROFILEDEFINITION (ID, LOCATIONID, STACKPOSITION, DEFINITIONACTION, DEFINITIONSTATUS, LOADTYPEID, TEMPLATEHEADERID, USEDISPLAY, UNIT,
    TRAILERTYPEID, DESTINATIONFACILITYID, CUTTIME, CUTDATE, ISAUTOCOPY, UPDATETIMESTAMP) VALUES
  (101, 1001, 0, 'LOAD', 'A', 1, 1, 'SHV ROAD', '530101', 1, 20, '18:00', '2026-12-13', 'Y', '2026-12-13-06.00.00.000000'),
  (102, 1001, 1, 'STRIP', 'P', 0, 0, 'Unload', '', 0, 0, '00:00', '0001-01-01', 'N', '2026-12-13-06.00.00.000000'),
  (103, 1001, 2, '', 'P', 0, 0, '', '', 0, 0, '00:00', '0001-01-01', 'N', '2026-12-13-06.00.00.000000'),
  (104, 1002, 0, 'LOAD', 'A', 1, 2, 'CAP ROAD', '530102', 1, 30, '19:30', '2026-12-13', 'N', '2026-12-13-06.00.00.000000'),
  (105, 1003, 0, 'STRIP', 'A', 0, 0, 'Unload 530103', '530103', 0, 0, '00:00', '0001-01-01', 'N', '2026-12-13-06.00.00.000000');
UPDATE LOCATION SET LOCATIONACTIVITYCODE = 'LOAD', ACTIVITYSTATUSCODE = 'P', UNIT = '530101', ATDOORDEFINITIONID = 101 WHERE ID = 1001;
UPDATE LOCATION SET LOCATIONACTIVITYCODE = 'LOAD', ATDOORDEFINITIONID = 104 WHERE ID = 1002;
UPDATE LOCATION SET LOCATIONACTIVITYCODE = 'STRIP', ACTIVITYSTATUSCODE = 'P', UNIT = '530103', ATDOORDEFINITIONID = 105 WHERE ID = 1003;
UPDATE LOCATION SET UNIT = '280201' WHERE ID = 1004;
UPDATE EQUIPMENT SET LOCATIONID = CASE UNIT WHEN '530101' THEN 1001 WHEN '530103' THEN 1003 ELSE 1004 END WHERE UNIT IN ('530101', '530103', '280201');
