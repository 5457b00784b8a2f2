-- eLeave's database (PostgreSQL). The page's EXEC calls reach these functions through
-- stubs/SqlServer, which turns EXEC name args into SELECT * FROM name(args).
CREATE TABLE Employees (
    Biocode text PRIMARY KEY,
    EmpCode text NOT NULL UNIQUE,
    Password text NOT NULL,
    HourFrom int NOT NULL,
    HourTo int NOT NULL,
    NightShift boolean NOT NULL DEFAULT false
);
CREATE TABLE LeaveTypes (LeaveCode text PRIMARY KEY, LeaveName text NOT NULL, LeaveDesc text NOT NULL);
CREATE TABLE EmployeeLeaveTypes (EmpCode text REFERENCES Employees (EmpCode), LeaveCode text REFERENCES LeaveTypes);
-- The balance sp_BalanceStatus reads, by Biocode.
CREATE TABLE BalanceStatus (Biocode text PRIMARY KEY REFERENCES Employees, VL numeric, SL numeric, ML numeric, PL numeric, SPL numeric, EMLL numeric, MCW numeric);
-- The complete balance by EmpCode: one row per stat (ERN earned, USED, BAL balance).
CREATE TABLE LeaveBalances (EmpCode text REFERENCES Employees (EmpCode), Stat text, VL numeric, SL numeric, ML numeric, PL numeric, SPL numeric, EMLL numeric, MCW numeric);
CREATE TABLE FlexibleWorkingHours (Biocode text REFERENCES Employees, DesigCode text NOT NULL);
CREATE TABLE Holidays (HolidayDate date PRIMARY KEY, Description text NOT NULL);
CREATE TABLE Leaves (RowID serial PRIMARY KEY, Biocode text REFERENCES Employees, LeaveDate date NOT NULL, LeaveCode text REFERENCES LeaveTypes);
CREATE TABLE eLeaveLogs (Action text, Biocode text, Remarks text, LogTime timestamp);

CREATE FUNCTION sp_BalanceStatus(pBiocode text)
RETURNS TABLE ("VL" numeric, "SL" numeric, "ML" numeric, "PL" numeric, "SPL" numeric, "EMLL" numeric, "MCW" numeric) AS $$
    SELECT VL, SL, ML, PL, SPL, EMLL, MCW FROM BalanceStatus WHERE Biocode = pBiocode
$$ LANGUAGE sql;

CREATE FUNCTION fn_LeaveBalanceComplete(pEmpCode text)
RETURNS TABLE (stat text, "VL" numeric, "SL" numeric, "ML" numeric, "PL" numeric, "SPL" numeric, "EMLL" numeric, "MCW" numeric) AS $$
    SELECT Stat, VL, SL, ML, PL, SPL, EMLL, MCW FROM LeaveBalances WHERE EmpCode = pEmpCode
$$ LANGUAGE sql;

CREATE FUNCTION sp_GetLeaveCodes(pEmpCode text) RETURNS TABLE ("LeaveCode" text, "LeaveName" text) AS $$
    SELECT t.LeaveCode, t.LeaveName FROM EmployeeLeaveTypes e JOIN LeaveTypes t ON t.LeaveCode = e.LeaveCode
    WHERE e.EmpCode = pEmpCode ORDER BY t.LeaveCode
$$ LANGUAGE sql;

CREATE FUNCTION sp_GetLeaveDescription(pLeaveCode text) RETURNS TABLE ("leaveDesc" text) AS $$
    SELECT LeaveDesc FROM LeaveTypes WHERE LeaveCode = pLeaveCode
$$ LANGUAGE sql;

CREATE FUNCTION sp_Time(pBiocode text) RETURNS TABLE ("From" int, "To" int, "NightShift" boolean) AS $$
    SELECT HourFrom, HourTo, NightShift FROM Employees WHERE Biocode = pBiocode
$$ LANGUAGE sql;

CREATE FUNCTION fn_Employee_FlexibleWorkingHour() RETURNS TABLE (biocode text, desigcode text) AS $$
    SELECT Biocode, DesigCode FROM FlexibleWorkingHours
$$ LANGUAGE sql;

CREATE FUNCTION sp_CheckExistingLeave(pBiocode text, pDate date, pLeaveCode text, pRowID text DEFAULT NULL)
RETURNS TABLE ("Date" date, "Leave" text, rowid int) AS $$
    SELECT LeaveDate, LeaveCode, RowID FROM Leaves WHERE Biocode = pBiocode AND LeaveDate = pDate AND RowID::text IS DISTINCT FROM pRowID
$$ LANGUAGE sql;
