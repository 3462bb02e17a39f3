-- The key source that Connection/DBHelper.GetUNIQUEKey calls: the next number of a table, counted per table name in
-- sal_xxcounters, the counters that Lohnlauf, RWManager and CounterService set to the highest key in use
-- (MariaDB form; run once in each company database).
CREATE TABLE IF NOT EXISTS sal_xxcounters (key_counter VARCHAR(128) NOT NULL PRIMARY KEY, counter INT NOT NULL);
CREATE OR REPLACE PROCEDURE spu_GetUniqueNumber(IN p_mode INT, IN p_table VARCHAR(128))
BEGIN
  INSERT INTO sal_xxcounters (key_counter, counter) VALUES (p_table, 1)
    ON DUPLICATE KEY UPDATE counter = counter + 1;
  SELECT counter FROM sal_xxcounters WHERE key_counter = p_table;
END
