/*
 * Stores and reads settings for derived parameter classes as named values under
 * Software\BrataNix\<key>, in the current-user or local-machine hive chosen at construction. Every
 * read and write reopens the key through OpenKey, so no registry handle is kept between calls.
 * Reads take a default that is returned when the key or value is missing; the int and bool readers
 * also return it when conversion fails. SavePort and LoadPort keep a serial port's six settings as
 * separate values that share a name prefix, with enums stored as their integer values.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using Microsoft.Win32;

namespace com.bratanix
{
    /// <summary>
    /// Base of the parameter objects. Each one keeps its values in the registry under
    /// Software\BrataNix\RegistryString, of the current user or of the local machine.
    /// </summary>
    public abstract class ParamsBase : ICloneable
    {
        private const string ROOT = "Software\\BrataNix";
        private readonly bool m_localmachine;
        private readonly string m_key;

        protected ParamsBase(bool localmachine, string key)
        {
            m_localmachine = localmachine;
            m_key = key;
        }

        [Browsable(false)]
        public bool UsesLocalMachine
        {
            get { return m_localmachine; }
        }

        [Browsable(false)]
        public string RegistryString
        {
            get { return m_key; }
        }

        public abstract void Load();
        public abstract void Save();
        public abstract object Clone();

        private RegistryKey OpenKey(bool write)
        {
            RegistryKey root = m_localmachine ? Registry.LocalMachine : Registry.CurrentUser;
            string path = string.Format("{0}\\{1}", ROOT, m_key);
            // Writing uses CreateSubKey, which builds any missing part of the path, while reading
            // uses OpenSubKey, which yields null when the key is absent; with key "Scanner" the
            // path is Software\BrataNix\Scanner.
            return write ? root.CreateSubKey(path) : root.OpenSubKey(path);
        }

        /// <summary>
        /// Writes an int, bool or string; null removes the value.
        /// </summary>
        protected void SaveValue(string name, object value)
        {
            using (RegistryKey key = OpenKey(true))
            {
                // Booleans are stored as 1 or 0, and LoadBoolean reads them back through
                // Convert.ToBoolean, where any nonzero number is true.
                if (value == null) key.DeleteValue(name, false);
                else if (value is bool) key.SetValue(name, (bool)value ? 1 : 0);
                else key.SetValue(name, value);
            }
        }

        private object LoadValue(string name)
        {
            using (RegistryKey key = OpenKey(false))
                return key == null ? null : key.GetValue(name);
        }

        protected int LoadInt(string name, int def)
        {
            try
            {
                object o = LoadValue(name);
                // A stored value that cannot convert, such as text, falls to the catch and yields
                // def.
                return o == null ? def : Convert.ToInt32(o);
            }
            catch
            {
                return def;
            }
        }

        protected string LoadString(string name, string def)
        {
            object o = LoadValue(name);
            return o == null ? def : o.ToString();
        }

        protected bool LoadBoolean(string name, bool def)
        {
            try
            {
                object o = LoadValue(name);
                return o == null ? def : Convert.ToBoolean(o);
            }
            catch
            {
                return def;
            }
        }

        protected void SavePort(string name, SerialPort port)
        {
            // Value names are the prefix plus a suffix, so prefix "Gate" gives GateName, GateBaud
            // and so on.
            SaveValue(name + "Name", port.PortName);
            SaveValue(name + "Baud", port.BaudRate);
            SaveValue(name + "Parity", (int)port.Parity);
            SaveValue(name + "DataBits", port.DataBits);
            SaveValue(name + "StopBits", (int)port.StopBits);
            SaveValue(name + "Handshake", (int)port.Handshake);
        }

        protected SerialPort LoadPort(string name, SerialPort port)
        {
            // Each default is the port's current setting, so a missing value leaves that setting
            // as it was. The name goes through CheckAndReturnPort because assigning PortName
            // throws on an open port or an empty name.
            CheckAndReturnPort(LoadString(name + "Name", port.PortName), port);
            port.BaudRate = LoadInt(name + "Baud", port.BaudRate);
            port.Parity = (Parity)LoadInt(name + "Parity", (int)port.Parity);
            port.DataBits = LoadInt(name + "DataBits", port.DataBits);
            port.StopBits = (StopBits)LoadInt(name + "StopBits", (int)port.StopBits);
            port.Handshake = (Handshake)LoadInt(name + "Handshake", (int)port.Handshake);
            return port;
        }

        /// <summary>
        /// Sets the port's name when the name is usable: not empty, and the port not open.
        /// </summary>
        protected SerialPort CheckAndReturnPort(string name, SerialPort port)
        {
            if (!string.IsNullOrEmpty(name) && !port.IsOpen) port.PortName = name;
            return port;
        }
    }
}
