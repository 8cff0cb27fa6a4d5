/*
 * Accumulates in, out and left counts for one area id, and builds a space-separated label from
 * every area name passed to Add.
 */
using System.Data.SQLite;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using IncaLib;

namespace com.bratanix
{
    class cTIMEREC
    {
        private string _area = string.Empty;
        private int _areaid;
        private int _cin = 0;
        public int cin
        {
            get
            {
                return _cin;
            }
        }
        /// <summary>
        /// Unlike cin, cleft and cout are public fields that callers can also set directly.
        /// </summary>
        public int cleft = 0;
        public int cout = 0;
        public int areaid
        {
            get
            {
                return _areaid;
            }
        }
        public string area
        {
            get
            {
                return _area;
            }
        }
        public cTIMEREC(int x)
        {
            _areaid = x;
        }
        /// <summary>
        /// Each call puts the new name in front: starting empty, Add("A",...) then Add("B",...)
        /// leaves area as "B A ", with a trailing space. Counts are added, not replaced.
        /// </summary>
        public void Add(string area, int cin, int cout, int cleft)
        {
            _area = area + " " + _area;
            _cin += cin;
            this.cout += cout;
            this.cleft += cleft;
        }
    }
}
