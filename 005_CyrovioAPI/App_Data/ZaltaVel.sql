-- The attendance device's database (ZaltaVel.db): one row per clock punch, written by the clock system.
-- start.sh makes App_Data/ZaltaVel.db from this script when the file is missing.
-- EMP_NO is the personnel number (t100SecurityUsers.PersonelCode as a number), UserDate the punch date at
-- 00:00, TIME_ the punch time as HHMM (1730 = 17:30), NAME and FAMILY the first and last names.
CREATE TABLE VPersonnelInOut (
  STATUS smallint NOT NULL,
  UserDate datetime,
  DATE_ float NOT NULL,
  TIME_ smallint NOT NULL,
  EMP_NO float NOT NULL,
  MODIFY bit NOT NULL,
  Clock_No int NOT NULL,
  SR_Type tinyint,
  Direction tinyint,
  Passenger int,
  GateID int,
  Station int,
  NAME nvarchar,
  FAMILY nvarchar,
  SEX bit NOT NULL,
  RowId integer NOT NULL PRIMARY KEY
);
