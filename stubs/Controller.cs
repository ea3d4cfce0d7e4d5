// Stand-in for the field controller that EasySet talks to over the serial port, used with the
// stand-in port of SerialPort.cs when the program runs off Windows. It is no real device and no
// vendor code: it answers the request frames EasySet sends (see device-protocol.md), and every
// reply is computed from the request frame and the controller's memory.
//
// Configuration: the whole memory (identification, item counts, format codes, the values of the
// runtime, default and ext 1..4 areas, the autoload bits and the operating state) lives in one
// plain-text file, so that what one run writes the next run reads back:
//   EASYSET_CONTROLLER_FILE   path of that file; when unset, EasySetController.txt in the user's
//                             home (Personal) folder.
// The file is loaded each time the port is opened and saved after each change (write, copy).
// When it is missing, a small default controller is made and written out. The file's own header
// says how its lines are read.
//
// What it answers (request command bytes -> reply payload; reply header 08 01 LL):
//   02 -> 02 3F type fwVer fwRev              00 -> 00 and the item counts in nibbles
//   10 -> 10                                  SS II PP (SS 90..9A) -> SS II PP F V n
//   9C TT II -> 9C TT II F V                  WW II PP 00 VV .. (WW A0..AA) -> the command bytes
//   AC TT II 00 VV .. -> the command bytes    12 AA SRC DST 00 AA -> 12 AA SRC DST 07 AA
// Reads and writes use the runtime area. A bad frame, an unknown request and an item or
// parameter the controller does not have get no reply.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace USB_COM_Phase_2.Stubs
{
    public class Controller
    {
        // The one port the controller hangs on: the port a blank EasySet.ini names.
        public const string PortName = "COM13";

        // The only product series the program knows.
        private const byte Series = 0x3F;

        // Item counts, in the order of the file.
        private static readonly string[] CountNames =
            { "LP", "BI", "UI", "VI", "DO", "AO", "FO", "FL", "AL", "FU", "TS", "ST" };

        // Section by the low nibble of its read code (0x90 + i) or write code (0xA0 + i). Codes
        // 93 and 9B are not answered.
        private static readonly string[] SectionNames =
            { "UP", "TS", "LP", null, "UI", "AL", "FU", "AO", "FO", "DO", "CO" };

        // Set point by TT of the 9C and AC frames. TT 01 is CS, the operating state (item 00).
        private static readonly string[] SetPointNames = { null, "CS", "LSP", "ASP", "FSP", "DSP" };

        // Rows of one memory area, in the order of the file: sections and set points.
        private static readonly string[] RowNames =
            { "UP", "UI", "AL", "LP", "LSP", "AO", "ASP", "FO", "FSP", "DO", "DSP", "FU", "TS", "CO" };

        // Memory area by its number in the copy frame.
        private static readonly string[] AreaNames =
            { null, "runtime", "default", "ext1", "ext2", "ext3", "ext4" };

        private const int Runtime = 1;
        private const int FirstExt = 3;

        private readonly string path;
        private int type;
        private int fwVer;
        private int fwRev;
        // The operating state (CS); bit 3 = on. It belongs to the running controller, not to an
        // area, so a copy leaves it alone.
        private int state;
        private readonly Dictionary<string, int> counts = new Dictionary<string, int>();
        // Format codes by section ("UP", "FU1" for function 1, ...) or set point ("CS", "LSP",
        // ...). For a section the number of codes is its parameter count n.
        private readonly Dictionary<string, byte[]> formats = new Dictionary<string, byte[]>();
        // Values by "area name item", e.g. "runtime UI 2": one byte per parameter (a set point has
        // one). Only items the controller has are here.
        private readonly Dictionary<string, byte[]> values = new Dictionary<string, byte[]>();
        // Autoload bit by area number; only ext slots have one.
        private readonly bool[] autoload = new bool[AreaNames.Length];

        private Controller(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Loads the controller from its file, or makes the default one and writes it out.
        /// </summary>
        public static Controller Load()
        {
            string path = Environment.GetEnvironmentVariable("EASYSET_CONTROLLER_FILE");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    "EasySetController.txt");
            }
            Controller c = new Controller(path);
            if (File.Exists(path))
            {
                c.Parse(File.ReadAllLines(path));
            }
            else
            {
                c.MakeDefault();
                c.Save();
            }
            return c;
        }

        /// <summary>
        /// Takes one request frame as sent (':' hex LRC CR LF) and returns the reply frame, or
        /// null when there is none.
        /// </summary>
        public byte[] Receive(byte[] line)
        {
            byte[] frame = Decode(line);
            // Address 01, tool 08, length byte, at least one command byte.
            if (frame == null || frame.Length < 4 || frame[0] != 0x01 || frame[1] != 0x08)
            {
                return null;
            }
            // The length byte is not checked: the command is the bytes that came.
            byte[] cmd = new byte[frame.Length - 3];
            Array.Copy(frame, 3, cmd, 0, cmd.Length);
            byte[] payload = Answer(cmd);
            if (payload == null)
            {
                return null;
            }
            return Encode(payload);
        }

        #region Requests

        private byte[] Answer(byte[] cmd)
        {
            int code = cmd[0];
            if (cmd.Length == 1 && code == 0x02)
            {
                return new byte[] { 0x02, Series, (byte)type, (byte)fwVer, (byte)fwRev };
            }
            if (cmd.Length == 1 && code == 0x00)
            {
                return new byte[] { 0x00, (byte)counts["LP"],
                    Nibbles("BI", "UI"), (byte)counts["VI"], Nibbles("DO", "AO"),
                    Nibbles("FO", "FL"), Nibbles("AL", "FU"), Nibbles("TS", "ST") };
            }
            if (cmd.Length == 1 && code == 0x10)
            {
                return new byte[] { 0x10 };
            }
            if (code >= 0x90 && code <= 0x9A && cmd.Length >= 3)
            {
                return ReadParameter(cmd);
            }
            if (code == 0x9C && cmd.Length >= 3)
            {
                return ReadSetPoint(cmd);
            }
            if (code >= 0xA0 && code <= 0xAA && cmd.Length >= 5)
            {
                return WriteParameter(cmd);
            }
            if (code == 0xAC && cmd.Length >= 5)
            {
                return WriteSetPoint(cmd);
            }
            if (code == 0x12 && cmd.Length >= 6 && cmd[1] == 0xAA && cmd[5] == 0xAA)
            {
                return Copy(cmd);
            }
            return null;
        }

        // SS II PP -> SS II PP F V n
        private byte[] ReadParameter(byte[] cmd)
        {
            string name = SectionNames[cmd[0] - 0x90];
            byte[] row = Row(Runtime, name, cmd[1]);
            if (row == null || cmd[2] >= row.Length)
            {
                return null;
            }
            byte format = formats[FormatKey(name, cmd[1])][cmd[2]];
            return new byte[] { cmd[0], cmd[1], cmd[2], format, row[cmd[2]], (byte)row.Length };
        }

        // 9C TT II -> 9C TT II F V
        private byte[] ReadSetPoint(byte[] cmd)
        {
            if (cmd[1] == 0x01 && cmd[2] == 0x00)
            {
                return new byte[] { cmd[0], cmd[1], cmd[2], formats["CS"][0], (byte)state };
            }
            byte[] row = SetPointRow(cmd[1], cmd[2]);
            if (row == null)
            {
                return null;
            }
            return new byte[] { cmd[0], cmd[1], cmd[2], formats[SetPointNames[cmd[1]]][0], row[0] };
        }

        // WW II PP 00 VV 00 00: VV into the runtime area; the reply echoes the command.
        private byte[] WriteParameter(byte[] cmd)
        {
            string name = SectionNames[cmd[0] - 0xA0];
            byte[] row = Row(Runtime, name, cmd[1]);
            if (row == null || cmd[2] >= row.Length)
            {
                return null;
            }
            row[cmd[2]] = cmd[4];
            Save();
            return (byte[])cmd.Clone();
        }

        // AC TT II 00 VV 00 00: VV into a set point or, for TT 01, the operating state.
        private byte[] WriteSetPoint(byte[] cmd)
        {
            if (cmd[1] == 0x01 && cmd[2] == 0x00)
            {
                state = cmd[4];
            }
            else
            {
                byte[] row = SetPointRow(cmd[1], cmd[2]);
                if (row == null)
                {
                    return null;
                }
                row[0] = cmd[4];
            }
            Save();
            return (byte[])cmd.Clone();
        }

        // 12 AA SRC DST 00 AA: area SRC copied to area DST & 7F; bit 7 of DST is the ext slot's
        // autoload bit. Reply 12 AA SRC DST 07 AA (07 = done).
        private byte[] Copy(byte[] cmd)
        {
            int src = cmd[2];
            int dst = cmd[3] & 0x7F;
            bool auto = (cmd[3] & 0x80) != 0;
            if (src < 1 || src >= AreaNames.Length || dst < 1 || dst >= AreaNames.Length ||
                (auto && dst < FirstExt))
            {
                return null;
            }
            // Every area has the same rows, so each row of SRC has its place in DST.
            foreach (string key in new List<string>(values.Keys))
            {
                if (key.StartsWith(AreaNames[src] + " "))
                {
                    string dstKey = AreaNames[dst] + key.Substring(AreaNames[src].Length);
                    values[dstKey] = (byte[])values[key].Clone();
                }
            }
            if (dst >= FirstExt)
            {
                autoload[dst] = auto;
            }
            Save();
            return new byte[] { cmd[0], cmd[1], cmd[2], cmd[3], 0x07, cmd[5] };
        }

        #endregion

        #region Memory

        // Items of a section or set point: UP and CO have one, UI counts the virtual inputs too.
        private int ItemCount(string name)
        {
            switch (name)
            {
                case "UP":
                case "CO":
                    return 1;
                case "UI":
                    return counts["UI"] + counts["VI"];
                case "LSP":
                    return counts["LP"];
                case "ASP":
                    return counts["AO"];
                case "FSP":
                    return counts["FO"];
                case "DSP":
                    return counts["DO"];
                default:
                    return counts[name];
            }
        }

        private static bool IsSetPoint(string name)
        {
            return name.EndsWith("SP");
        }

        // Functions have their own parameters; the items of other sections share theirs.
        private static string FormatKey(string name, int item)
        {
            return name == "FU" ? "FU" + item : name;
        }

        private byte[] Row(int area, string name, int item)
        {
            byte[] row;
            if (name == null || !values.TryGetValue(AreaNames[area] + " " + name + " " + item, out row))
            {
                return null;
            }
            return row;
        }

        private byte[] SetPointRow(int tt, int item)
        {
            if (tt < 2 || tt >= SetPointNames.Length)
            {
                return null;
            }
            return Row(Runtime, SetPointNames[tt], item);
        }

        private byte Nibbles(string high, string low)
        {
            return (byte)((counts[high] << 4) | counts[low]);
        }

        // A small controller: at least one item in every section a read covers, format 10
        // (values pass unchanged) and different values in each area.
        private void MakeDefault()
        {
            type = 2;
            fwVer = 12;
            fwRev = 3;
            state = 0x08;
            int[] defaultCounts = { 1, 0, 2, 1, 1, 1, 1, 0, 1, 2, 1, 4 };
            for (int i = 0; i < CountNames.Length; i++)
            {
                counts[CountNames[i]] = defaultCounts[i];
            }
            SetFormats("UP", 4);
            SetFormats("UI", 3);
            SetFormats("AL", 2);
            SetFormats("LP", 3);
            SetFormats("AO", 2);
            SetFormats("FO", 2);
            SetFormats("DO", 2);
            SetFormats("FU1", 2);
            SetFormats("FU2", 3);
            SetFormats("TS", 2);
            SetFormats("CO", 3);
            SetFormats("CS", 1);
            SetFormats("LSP", 1);
            SetFormats("ASP", 1);
            SetFormats("FSP", 1);
            SetFormats("DSP", 1);
            // Area a holds 10 + 40 (a - 1) + 10 item + parameter; a set point 9 in place of the
            // parameter: runtime 1U2 is 22, ext 4 1U2 is 222.
            FillRows(new Dictionary<string, byte[]>());
            for (int area = 1; area < AreaNames.Length; area++)
            {
                foreach (string name in RowNames)
                {
                    for (int item = 1; item <= ItemCount(name); item++)
                    {
                        byte[] row = Row(area, name, item);
                        for (int p = 0; p < row.Length; p++)
                        {
                            row[p] = (byte)(10 + 40 * (area - 1) + 10 * item + (IsSetPoint(name) ? 9 : p));
                        }
                    }
                }
            }
        }

        private void SetFormats(string key, int n)
        {
            byte[] codes = new byte[n];
            for (int i = 0; i < n; i++)
            {
                codes[i] = 0x10;
            }
            formats[key] = codes;
        }

        // Makes the rows of every area from the counts and formats, taking the values found in
        // the file (missing ones are 0, surplus ones dropped).
        private void FillRows(Dictionary<string, byte[]> found)
        {
            values.Clear();
            for (int area = 1; area < AreaNames.Length; area++)
            {
                foreach (string name in RowNames)
                {
                    for (int item = 1; item <= ItemCount(name); item++)
                    {
                        string key = AreaNames[area] + " " + name + " " + item;
                        byte[] row = new byte[IsSetPoint(name) ? 1 : formats[FormatKey(name, item)].Length];
                        byte[] old;
                        if (found.TryGetValue(key, out old))
                        {
                            Array.Copy(old, row, Math.Min(old.Length, row.Length));
                        }
                        values[key] = row;
                    }
                }
            }
        }

        #endregion

        #region File

        private void Parse(string[] lines)
        {
            Dictionary<string, byte[]> found = new Dictionary<string, byte[]>();
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                int hash = line.IndexOf('#');
                if (hash >= 0)
                {
                    line = line.Substring(0, hash);
                }
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                int eq = line.IndexOf('=');
                string[] left = eq < 0 ? new string[0] : Words(line.Substring(0, eq));
                string[] right = eq < 0 ? new string[0] : Words(line.Substring(eq + 1));
                string where = path + " line " + (i + 1) + ": ";
                if (left.Length == 1 && right.Length == 1 && left[0] == "type")
                {
                    type = Number(right[0], 5, where);
                }
                else if (left.Length == 1 && right.Length == 1 && left[0] == "fw_ver")
                {
                    fwVer = Number(right[0], 255, where);
                }
                else if (left.Length == 1 && right.Length == 1 && left[0] == "fw_rev")
                {
                    fwRev = Number(right[0], 255, where);
                }
                else if (left.Length == 1 && right.Length == 1 && left[0] == "state")
                {
                    state = Number(right[0], 255, where);
                }
                else if (left.Length == 1 && right.Length == 1 && Array.IndexOf(CountNames, left[0]) >= 0)
                {
                    counts[left[0]] = Number(right[0], 15, where);
                }
                else if (left.Length == 2 && left[0] == "format")
                {
                    formats[left[1]] = Bytes(right, where);
                }
                else if (left.Length == 2 && left[0] == "autoload" && right.Length == 1 &&
                    Array.IndexOf(AreaNames, left[1]) >= FirstExt)
                {
                    autoload[Array.IndexOf(AreaNames, left[1])] = Number(right[0], 1, where) == 1;
                }
                else if (left.Length == 3 && Array.IndexOf(AreaNames, left[0]) >= Runtime &&
                    Array.IndexOf(RowNames, left[1]) >= 0)
                {
                    found[left[0] + " " + left[1] + " " + Number(left[2], 15, where)] = Bytes(right, where);
                }
                else
                {
                    throw new InvalidDataException(where + "not understood: " + lines[i].Trim());
                }
            }
            foreach (string name in CountNames)
            {
                if (!counts.ContainsKey(name))
                {
                    throw new InvalidDataException(path + ": no line '" + name + " = ...'");
                }
            }
            // Every section and set point the controller has needs its format codes.
            foreach (string name in RowNames)
            {
                for (int item = 1; item <= ItemCount(name); item++)
                {
                    string key = FormatKey(name, item);
                    if (!formats.ContainsKey(key) || formats[key].Length == 0)
                    {
                        throw new InvalidDataException(path + ": no line 'format " + key + " = ...'");
                    }
                }
            }
            if (!formats.ContainsKey("CS") || formats["CS"].Length == 0)
            {
                throw new InvalidDataException(path + ": no line 'format CS = ...'");
            }
            FillRows(found);
        }

        private static string[] Words(string s)
        {
            return s.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // A number is decimal, or hex with 0x.
        private static int Number(string s, int max, string where)
        {
            int n;
            bool ok;
            if (s.StartsWith("0x") || s.StartsWith("0X"))
            {
                ok = int.TryParse(s.Substring(2), NumberStyles.AllowHexSpecifier,
                    CultureInfo.InvariantCulture, out n);
            }
            else
            {
                ok = int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out n);
            }
            if (!ok || n < 0 || n > max)
            {
                throw new InvalidDataException(where + "'" + s + "' is not a number from 0 to " + max);
            }
            return n;
        }

        private static byte[] Bytes(string[] words, string where)
        {
            byte[] bytes = new byte[words.Length];
            for (int i = 0; i < words.Length; i++)
            {
                bytes[i] = (byte)Number(words[i], 255, where);
            }
            return bytes;
        }

        private void Save()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("# Memory of the stand-in controller EasySet talks to when it runs off Windows");
            sb.AppendLine("# (stubs/Controller.cs). Read when the port opens, rewritten after each write or");
            sb.AppendLine("# copy; comments of your own are not kept. Numbers are decimal, or hex with 0x.");
            sb.AppendLine("#");
            sb.AppendLine("# type = 0..5, fw_ver, fw_rev: what the identification reply says.");
            sb.AppendLine("# state: the operating state (CS), bit 3 (0x08) = on; not part of any area.");
            sb.AppendLine("# LP BI UI VI DO AO FO FL AL FU TS ST: item counts, 0..15 (UI items are UI + VI).");
            sb.AppendLine("# format X = codes: the format code of each parameter of section X, so their number");
            sb.AppendLine("#   is X's parameter count n; all items of a section share them, except that each");
            sb.AppendLine("#   function has its own (FU1, FU2, ...). For set points (CS LSP ASP FSP DSP) one");
            sb.AppendLine("#   code. 0x10 passes values unchanged; see getFormattedVal in src/.");
            sb.AppendLine("# autoload extN = 0/1: the autoload bit of ext slot N.");
            sb.AppendLine("# AREA X ITEM = values: AREA is runtime, default, ext1..ext4; X a section (one value");
            sb.AppendLine("#   per parameter) or a set point (one value). Reads and writes use runtime.");
            sb.AppendLine();
            sb.AppendLine("type = " + type);
            sb.AppendLine("fw_ver = " + fwVer);
            sb.AppendLine("fw_rev = " + fwRev);
            sb.AppendLine("state = 0x" + state.ToString("X2"));
            sb.AppendLine();
            foreach (string name in CountNames)
            {
                sb.AppendLine(name + " = " + counts[name]);
            }
            sb.AppendLine();
            foreach (KeyValuePair<string, byte[]> pair in formats)
            {
                sb.Append("format " + pair.Key + " =");
                foreach (byte b in pair.Value)
                {
                    sb.Append(" 0x" + b.ToString("X2"));
                }
                sb.AppendLine();
            }
            sb.AppendLine();
            for (int area = FirstExt; area < AreaNames.Length; area++)
            {
                sb.AppendLine("autoload " + AreaNames[area] + " = " + (autoload[area] ? 1 : 0));
            }
            string lastArea = null;
            foreach (KeyValuePair<string, byte[]> pair in values)
            {
                string area = pair.Key.Substring(0, pair.Key.IndexOf(' '));
                if (area != lastArea)
                {
                    sb.AppendLine();
                    lastArea = area;
                }
                sb.Append(pair.Key + " =");
                foreach (byte b in pair.Value)
                {
                    sb.Append(" " + b);
                }
                sb.AppendLine();
            }
            string dir = Path.GetDirectoryName(path);
            if (dir.Length > 0)
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllText(path, sb.ToString());
        }

        #endregion

        #region Frames

        // ':' + upper-case hex pairs + LRC + CR LF -> the bytes without the LRC; null if bad.
        private static byte[] Decode(byte[] line)
        {
            int n = line.Length;
            if (n < 7 || line[0] != ':' || line[n - 2] != '\r' || line[n - 1] != '\n' || (n - 3) % 2 != 0)
            {
                return null;
            }
            byte[] bytes = new byte[(n - 3) / 2];
            int sum = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                int high = HexDigit(line[1 + 2 * i]);
                int low = HexDigit(line[2 + 2 * i]);
                if (high < 0 || low < 0)
                {
                    return null;
                }
                bytes[i] = (byte)((high << 4) | low);
                sum += bytes[i];
            }
            // The LRC makes the sum of all bytes 0.
            if ((sum & 0xFF) != 0)
            {
                return null;
            }
            Array.Resize(ref bytes, bytes.Length - 1);
            return bytes;
        }

        private static int HexDigit(byte c)
        {
            if (c >= '0' && c <= '9')
            {
                return c - '0';
            }
            if (c >= 'A' && c <= 'F')
            {
                return c - 'A' + 10;
            }
            return -1;
        }

        // Header 08 01 LL, the payload, LRC = (-(sum of bytes)) & FF, as ':' hex CR LF.
        private static byte[] Encode(byte[] payload)
        {
            byte[] bytes = new byte[payload.Length + 4];
            bytes[0] = 0x08;
            bytes[1] = 0x01;
            bytes[2] = (byte)payload.Length;
            Array.Copy(payload, 0, bytes, 3, payload.Length);
            int sum = 0;
            for (int i = 0; i < bytes.Length - 1; i++)
            {
                sum += bytes[i];
            }
            bytes[bytes.Length - 1] = (byte)(-sum & 0xFF);
            StringBuilder sb = new StringBuilder(":");
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("X2"));
            }
            sb.Append("\r\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        #endregion
    }
}
