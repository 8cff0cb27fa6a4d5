using System;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace com.bratanix
{
    /// <summary>
    /// The program's shared parts: the main window, the data folder and the database.
    /// </summary>
    public static class iFunc
    {
        private static Form m_mainform;
        private static string m_dbname;
        private static SQLiteConnection m_db;
        private static MainCommands m_commands;

        public static void SetMainForm(Form frm)
        {
            m_mainform = frm;
        }

        /// <summary>
        /// The user's data folder. It is not the shared report folder, which the main window
        /// fills with the stylesheets when it first makes it.
        /// </summary>
        public static string DBPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BrataNix\\Park Count"); }
        }

        public static string AppPath
        {
            get { return Path.GetDirectoryName(typeof(iFunc).Assembly.Location); }
        }

        public static void SetDBName(string name)
        {
            m_dbname = name;
        }

        public static SQLiteConnection DB
        {
            get { return m_db; }
        }

        public static void SetMainCommands(MainCommands commands)
        {
            m_commands = commands;
        }

        /// <summary>
        /// Opens the database in the data folder and creates the tables that are missing.
        /// </summary>
        public static void InitDB()
        {
            m_db = new SQLiteConnection(string.Format("Data Source={0}", Path.Combine(DBPath, m_dbname)));
            m_db.Open();
            using (SQLiteCommand cmd = m_db.CreateCommand())
            {
                cmd.CommandText =
                    "CREATE TABLE IF NOT EXISTS LOG (ID INTEGER PRIMARY KEY AUTOINCREMENT, LOGDATETIME DATETIME NOT NULL, " +
                    "AREAID INTEGER, SENSORID INTEGER, GATEIDX INTEGER, GATECNT INTEGER, EVTYPE INTEGER, EVQUA INTEGER, " +
                    "BALANCE INTEGER, COMMENT TEXT);" +
                    "CREATE TABLE IF NOT EXISTS HOLIDAYS (DAY DATETIME NOT NULL, RECURSIVE INTEGER NOT NULL DEFAULT 0);";
                cmd.ExecuteNonQuery();
            }
        }
    }
}
