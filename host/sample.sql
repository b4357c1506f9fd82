-- Sample metadata of the host example: two families of the agency (PARKING, REVENUE), one of WELRIRIX.
INSERT INTO PRODUCTFAMILY VALUES (1, 'PARKING', 'Contoso'), (2, 'REVENUE', 'Contoso'), (3, 'CORE', 'WELRIRIX');
-- TABLE STATUS 1 is active; ARCHIVE is not.
INSERT INTO DBTABLE VALUES (1, 1, 'PERMIT', 1), (2, 1, 'VIOLATION', 1), (3, 2, 'PAYMENT', 1), (4, 1, 'ARCHIVE', 0), (5, 3, 'AUDIT', 1);
INSERT INTO DBCOLUMN VALUES
  (1, 1, 'PERMIT_ID', 'Permit number'), (2, 1, 'HOLDER', 'Permit holder'),
  (3, 2, 'VIOLATION_ID', 'Violation number'), (4, 2, 'PERMIT_ID', 'Permit of the violation'), (5, 2, 'FINE', 'Fine'),
  (6, 3, 'PAYMENT_ID', 'Payment number'), (7, 3, 'PERMIT_ID', 'Permit paid for'),
  (8, 4, 'ARCHIVE_ID', 'Archive number'), (9, 4, 'PERMIT_ID', 'Archived permit'),
  (10, 5, 'AUDIT_ID', 'Audit number'), (11, 5, 'PERMIT_ID', 'Audited permit');
-- Primary keys, foreign keys to PERMIT, and the complex many-to-one link of VIOLATION to PERMIT (a collection).
INSERT INTO DBCONSTRAINT VALUES
  (1, 1, 'P', NULL), (2, 2, 'P', NULL), (3, 3, 'P', NULL), (4, 4, 'P', NULL), (5, 5, 'P', NULL),
  (6, 2, 'F', NULL), (7, 3, 'F', NULL), (8, 4, 'F', NULL), (9, 5, 'F', NULL),
  (10, 2, 'C', 1), (11, 1, 'U', NULL);
INSERT INTO DBCOLUMNCONSTRAINTLINK VALUES
  (1, 1, NULL, 1), (2, 3, NULL, 1), (3, 6, NULL, 1), (4, 8, NULL, 1), (5, 10, NULL, 1),
  (6, 4, 1, 1), (7, 7, 1, 1), (8, 9, 1, 1), (9, 11, 1, 1),
  (10, 4, 1, 1), (11, 2, NULL, 1);
