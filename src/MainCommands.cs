/*
 * Builds the program's SQL commands once on one connection, each with its parameters already
 * declared with a DbType, so callers only set values and execute. Three of the commands read LOG
 * over a date range through the LOGDATETIME_FROM and LOGDATETIME_TO pair that AddRange adds.
 * Another reads the last row before a given time, one inserts a row, one deletes 'AUTO' rows, and
 * one reads every holiday.
 */
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;

namespace com.bratanix
{
    /// <summary>
    /// The program's prepared SQL commands. Parameters are named without '@', as their callers
    /// index them.
    /// </summary>
    public class MainCommands
    {
        /// <summary>
        /// LOGDATETIME is a date and COMMENT is text; the other seven parameters are integers,
        /// declared in the INSERT's column order.
        /// </summary>
        public readonly SQLiteCommand InsertLogRecord;
        /// <summary>A row per area: AREAID and the entries from countable gates in the range.</summary>
        public readonly SQLiteCommand EntriesPerArea;
        /// <summary>One area's rows in the range, oldest first.</summary>
        public readonly SQLiteCommand Transactions;
        /// <summary>One area's last row before LOGDATETIME.</summary>
        public readonly SQLiteCommand LastTransaction;
        public readonly SQLiteCommand CountTransactions;
        public readonly SQLiteCommand ClearAutoRecords;
        public readonly SQLiteCommand Holidays;

        public MainCommands(Form owner, SQLiteConnection db)
        {
            InsertLogRecord = Create(db,
                "INSERT INTO LOG (LOGDATETIME, AREAID, SENSORID, GATEIDX, GATECNT, EVTYPE, EVQUA, BALANCE, COMMENT) " +
                "VALUES (@LOGDATETIME, @AREAID, @SENSORID, @GATEIDX, @GATECNT, @EVTYPE, @EVQUA, @BALANCE, @COMMENT)");
            InsertLogRecord.Parameters.Add(new SQLiteParameter("LOGDATETIME", DbType.DateTime));
            foreach (string name in new string[] { "AREAID", "SENSORID", "GATEIDX", "GATECNT", "EVTYPE", "EVQUA", "BALANCE" })
                InsertLogRecord.Parameters.Add(new SQLiteParameter(name, DbType.Int32));
            InsertLogRecord.Parameters.Add(new SQLiteParameter("COMMENT", DbType.String));

            // Only rows with EVTYPE 0 and a nonzero GATECNT count, and their EVQUA is summed, so a
            // row with EVQUA 3 adds three entries. Areas with no such row in the range are absent
            // from the result.
            EntriesPerArea = Create(db,
                "SELECT AREAID, SUM(EVQUA) AS ENTRIES FROM LOG WHERE EVTYPE = 0 AND GATECNT <> 0 " +
                "AND LOGDATETIME BETWEEN @LOGDATETIME_FROM AND @LOGDATETIME_TO GROUP BY AREAID ORDER BY AREAID");
            AddRange(EntriesPerArea);

            // ID breaks ties between rows with the same LOGDATETIME, so the order stays fixed.
            Transactions = Create(db,
                "SELECT LOGDATETIME, EVTYPE, EVQUA, BALANCE, GATECNT FROM LOG WHERE AREAID = @AREAID " +
                "AND LOGDATETIME BETWEEN @LOGDATETIME_FROM AND @LOGDATETIME_TO ORDER BY LOGDATETIME, ID");
            Transactions.Parameters.Add(new SQLiteParameter("AREAID", DbType.Int32));
            AddRange(Transactions);

            // The time test is strict and the ID tie-break is reversed. Given a range's start,
            // this returns the row just before the first row Transactions would return for that
            // range.
            LastTransaction = Create(db,
                "SELECT LOGDATETIME, EVTYPE, EVQUA, BALANCE, GATECNT FROM LOG WHERE AREAID = @AREAID " +
                "AND LOGDATETIME < @LOGDATETIME ORDER BY LOGDATETIME DESC, ID DESC LIMIT 1");
            LastTransaction.Parameters.Add(new SQLiteParameter("AREAID", DbType.Int32));
            LastTransaction.Parameters.Add(new SQLiteParameter("LOGDATETIME", DbType.DateTime));

            CountTransactions = Create(db,
                "SELECT COUNT(*) FROM LOG WHERE AREAID = @AREAID AND LOGDATETIME BETWEEN @LOGDATETIME_FROM AND @LOGDATETIME_TO");
            CountTransactions.Parameters.Add(new SQLiteParameter("AREAID", DbType.Int32));
            AddRange(CountTransactions);

            // Deletes every row whose COMMENT is exactly 'AUTO'; it takes no parameters.
            ClearAutoRecords = Create(db, "DELETE FROM LOG WHERE COMMENT = 'AUTO'");
            Holidays = Create(db, "SELECT DAY, RECURSIVE FROM HOLIDAYS");
        }

        /// <summary>
        /// Only sets the text; the command stays bound to db and is reused on each execution.
        /// </summary>
        private static SQLiteCommand Create(SQLiteConnection db, string sql)
        {
            SQLiteCommand cmd = db.CreateCommand();
            cmd.CommandText = sql;
            return cmd;
        }

        /// <summary>
        /// Both ends of the range are inclusive in the BETWEEN clauses that use these parameters.
        /// </summary>
        private static void AddRange(SQLiteCommand cmd)
        {
            cmd.Parameters.Add(new SQLiteParameter("LOGDATETIME_FROM", DbType.DateTime));
            cmd.Parameters.Add(new SQLiteParameter("LOGDATETIME_TO", DbType.DateTime));
        }
    }
}
