-- placeholder
CREATE SCHEMA po_db;
