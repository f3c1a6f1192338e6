-- BatteryStore database, schema version 1002, with the rows the program needs to start.
-- Make a database with: sqlite3 BatteryStore.mdb < BatteryStore.sql
CREATE TABLE Service (
    ServiceID INTEGER PRIMARY KEY AUTOINCREMENT,
    StartTime DATETIME, EndTime DATETIME, StartedOn INTEGER DEFAULT 0,
    Manufacturer TEXT, BatteryModel TEXT, CCode TEXT, TestType TEXT, TestResult TEXT, FaultCode TEXT,
    Capacity INTEGER DEFAULT 0, CapacityRating DOUBLE DEFAULT 0, VoltageRating DOUBLE DEFAULT 0,
    UserID TEXT, Note TEXT, AutoPrint BOOLEAN DEFAULT 0, QSMSModel INTEGER DEFAULT 0, QSMSModelInfo TEXT,
    EquipmentID TEXT, EquipmentName TEXT, EquipmentModel TEXT, EquipmentSerialNo TEXT, EquipmentFirmware TEXT,
    LastModified DATETIME);
CREATE INDEX ServiceStartTime ON Service (StartTime);

CREATE TABLE SiteInfo (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    ServiceID INTEGER DEFAULT 0, "Default" BOOLEAN DEFAULT 0,
    SiteName TEXT, CompanyName TEXT, Street TEXT, City TEXT, Province TEXT, Country TEXT, PostalCode TEXT,
    Phone TEXT, Email TEXT, Website TEXT, CustomerMessage TEXT, CustomerTagline TEXT, SerialNo TEXT, Logo BLOB);

CREATE TABLE Manufacturer (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT NOT NULL);

CREATE TABLE BatteryModel (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    ModelName TEXT NOT NULL, ManufacturerID INTEGER DEFAULT 0,
    CCode TEXT, CCodeDefault TEXT, Rating INTEGER DEFAULT 0, Voltage DOUBLE DEFAULT 0, Chemistry TEXT,
    Description TEXT, Alias TEXT, C7Adapter TEXT, Favorite BOOLEAN DEFAULT 0,
    QSMSModelString TEXT DEFAULT ' ', QSMSModelFlag INTEGER DEFAULT 0, LastModified DATETIME);
CREATE INDEX BatteryModelName ON BatteryModel (ModelName);

CREATE TABLE ValueLookup (
    FieldName TEXT PRIMARY KEY,
    DataValue INTEGER);

CREATE TABLE ReportTemplate (
    ID INTEGER PRIMARY KEY,
    Name TEXT NOT NULL, Enabled BOOLEAN DEFAULT 1);

INSERT INTO ValueLookup (FieldName, DataValue) VALUES ('DbVersion', 1002);

INSERT INTO SiteInfo (ServiceID, "Default", SiteName, CompanyName, Street, City, Province, Country, PostalCode,
    Phone, Email, Website, CustomerMessage, CustomerTagline, SerialNo)
    VALUES (0, 1, 'Site 1', '', '', '', '', '', '', '', '', '', '', '', '');

INSERT INTO ReportTemplate (ID, Name, Enabled) VALUES
    (1, 'Test ID', 1), (2, 'Start Time', 1), (3, 'End Time', 1), (4, 'Manufacturer', 1), (5, 'Battery Model', 1),
    (6, 'Site ID', 1), (7, 'Company Name', 1), (8, 'Phone', 1), (9, 'Street', 1), (10, 'City', 1),
    (11, 'State / Province', 1), (12, 'Country', 1), (13, 'Zip / Postal Code', 1), (14, 'Email', 1),
    (15, 'Website', 1), (16, 'User ID', 1), (17, 'Test Type', 1), (18, 'Result', 1), (19, 'Voltage Rating', 1),
    (20, 'Capacity Rating', 1), (21, 'Capacity', 1), (22, 'Equipment Model', 1), (23, 'Equipment ID', 1),
    (24, 'Equipment Serial No', 1), (25, 'Equipment Firmware', 1), (26, 'Test Note', 1), (27, 'Message', 1),
    (28, 'Tagline', 1), (29, 'Fault Code', 1), (30, 'QSMS Model Number', 1);
