-- The key source that Connection/DBHelper.GetUNIQUEKey calls: the next number of a table, counted per table name
-- (MariaDB form; run once in each company database).
CREATE TABLE IF NOT EXISTS sal_uniquenumbers (tablename VARCHAR(128) NOT NULL PRIMARY KEY, lastnumber INT NOT NULL);
CREATE OR REPLACE PROCEDURE spu_GetUniqueNumber(IN p_mode INT, IN p_table VARCHAR(128))
BEGIN
  INSERT INTO sal_uniquenumbers (tablename, lastnumber) VALUES (p_table, 1)
    ON DUPLICATE KEY UPDATE lastnumber = lastnumber + 1;
  SELECT lastnumber FROM sal_uniquenumbers WHERE tablename = p_table;
END
