-- Seed data: one employee for each case the page handles (README lists the sign-ins).
INSERT INTO Employees VALUES
    ('00001', 'E001', 'day', 7, 19, false),        -- day shift
    ('00002', 'E002', 'flex', 5, 17, true),        -- night shift on flexible hours
    ('00003', 'E003', 'night', 5, 17, true),       -- night shift, flexible-hours row of DES203
    ('00004', 'E004', 'fallback', 7, 19, false),   -- balance only in LeaveBalances
    ('00005', 'E005', 'part', 9, 17, false);       -- part time: 08 and 18 are not in its hours
INSERT INTO LeaveTypes VALUES
    ('VL', 'VACATION LEAVE', 'Vacation leave, filed ahead of time'),
    ('SL', 'SICK LEAVE', 'Sick leave, for illness or a check-up'),
    ('ML', 'MATERNITY LEAVE', 'Maternity leave, 60 to 120 days'),
    ('SPL', 'SPECIAL PRIVILEGE LEAVE', 'Special privilege leave'),
    ('EL', 'EMERGENCY LEAVE', 'Emergency leave'),
    ('NEL', 'NON-EMERGENCY LEAVE', 'Non-emergency leave'),
    ('PL', 'PATERNITY LEAVE', 'Paternity leave'),
    ('UT', 'UNDERTIME', 'Undertime, filed by the hour'),
    ('EMLL', 'EXTENDED MATERNITY LEAVE', 'Extended maternity leave'),
    ('MCW', 'MAGNA CARTA FOR WOMEN', 'Special leave for women, up to 60 days');
INSERT INTO EmployeeLeaveTypes VALUES
    ('E001', 'VL'), ('E001', 'SL'), ('E001', 'ML'), ('E001', 'UT'),
    ('E002', 'VL'), ('E002', 'SL'), ('E002', 'PL'),
    ('E003', 'VL'), ('E003', 'SL'),
    ('E004', 'VL'), ('E004', 'SL'), ('E004', 'SPL'), ('E004', 'EMLL'), ('E004', 'MCW'),
    ('E005', 'VL'), ('E005', 'SL');
INSERT INTO BalanceStatus VALUES
    ('00001', 10.5, 8, 105, 0, 3, 30, 60),
    ('00002', 5, 5, 0, 7, 3, 0, 0),
    ('00003', 4, 6, 0, 0, 3, 0, 0),
    ('00005', 2, 2, 0, 0, 0, 0, 0);
INSERT INTO LeaveBalances VALUES
    ('E004', 'ERN', 15, 15, 0, 0, 3, 30, 60),
    ('E004', 'USED', 3, 1.5, 0, 0, 1, 0, 0),
    ('E004', 'BAL', 12, 13.5, 0, 0, 2, 30, 60);
INSERT INTO FlexibleWorkingHours VALUES ('00002', 'DES101'), ('00003', 'DES203');
INSERT INTO Holidays VALUES ('2026-12-25', 'Christmas Day'), ('2026-12-30', 'Rizal Day'), ('2027-01-01', 'New Year''s Day');
INSERT INTO Leaves (Biocode, LeaveDate, LeaveCode) VALUES ('00001', '2026-11-20', 'VL');
