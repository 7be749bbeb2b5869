// A stand-in for SQL Server written for this project: writes the TDS tokens of a reply
// (LOGINACK, ENVCHANGE, COLMETADATA, ROW, DONE, RETURNSTATUS, ERROR) into a buffer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn
{
    enum ColType { Int, SmallInt, BigInt, TinyInt, Bit, Float, Decimal, NVarChar, Guid, DateTime, Binary }

    class Column
    {
        public string Name;
        public ColType Type;
        public bool Long;   // nvarchar(max) / varbinary(max): sent in PLP chunks
        public byte Scale;  // decimal
    }

    class Tokens
    {
        public const byte DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        /// <summary>Latin1_General_CI_AS: LCID 1033, case and kana insensitive flags, sort id 52.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime Epoch = new DateTime(1900, 1, 1);

        public readonly MemoryStream Buffer = new MemoryStream();

        public void U8(int v) { Buffer.WriteByte((byte)v); }
        public void U16(int v) { U8(v); U8(v >> 8); }
        public void I32(int v) { U16(v); U16(v >> 16); }
        public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
        public void Bytes(byte[] b) { Buffer.Write(b, 0, b.Length); }
        public void BVarChar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

        /// <summary>Starts a token with a two-byte length, filled in by End.</summary>
        long Begin(int token)
        {
            U8(token);
            U16(0);
            return Buffer.Position;
        }

        void End(long start)
        {
            long end = Buffer.Position;
            Buffer.Position = start - 2;
            U16((int)(end - start));
            Buffer.Position = end;
        }

        public void EnvChange(int type, byte[] newValue, byte[] oldValue)
        {
            long s = Begin(0xE3);
            U8(type);
            U8(newValue.Length); Bytes(newValue);
            U8(oldValue.Length); Bytes(oldValue);
            End(s);
        }

        public void EnvChange(int type, string newValue, string oldValue)
        {
            long s = Begin(0xE3);
            U8(type);
            BVarChar(newValue);
            BVarChar(oldValue);
            End(s);
        }

        public void LoginAck()
        {
            long s = Begin(0xAD);
            U8(1);                                     // interface: T-SQL
            // The reply always claims TDS 7.4 and version 11.0.1, whatever version the client
            // asked for.
            Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
            BVarChar("SqlServerStandIn");
            Bytes(new byte[] { 11, 0, 0, 1 });         // server version 11.0.1
            End(s);
        }

        /// <summary>A DONE, DONEPROC or DONEINPROC token; curCmd 0xC1 is a SELECT, 0xC3 an INSERT (any other change).</summary>
        public void DoneToken(int token, int status, long count, int curCmd = 0xC1)
        {
            U8(token);
            U16(status);
            U16(curCmd);
            I64(count);
        }

        public void ReturnStatus(int value)
        {
            U8(0x79);
            I32(value);
        }

        public void Error(int number, string message)
        {
            long s = Begin(0xAA);
            I32(number);
            U8(1);   // state
            U8(16);  // class: an error the user can correct
            UsVarChar(message.Length > 4000 ? message.Substring(0, 4000) : message);
            BVarChar("SqlServerStandIn");
            BVarChar("");
            I32(1);
            End(s);
        }

        public void ColMetadata(List<Column> cols)
        {
            U8(0x81);
            U16(cols.Count);
            foreach (Column c in cols)
            {
                // Every column is reported as nullable with user type 0, whatever its declaration
                // in the script says.
                I32(0);      // user type
                U16(0x0001); // nullable
                switch (c.Type)
                {
                    case ColType.Int: U8(0x26); U8(4); break;
                    case ColType.SmallInt: U8(0x26); U8(2); break;
                    case ColType.BigInt: U8(0x26); U8(8); break;
                    case ColType.TinyInt: U8(0x26); U8(1); break;
                    case ColType.Bit: U8(0x68); U8(1); break;
                    case ColType.Float: U8(0x6D); U8(8); break;
                    // Decimals always go out with precision 38 and the largest scale seen among
                    // the values, not the declared precision and scale.
                    case ColType.Decimal: U8(0x6A); U8(17); U8(38); U8(c.Scale); break;
                    case ColType.Guid: U8(0x24); U8(16); break;
                    case ColType.DateTime: U8(0x6F); U8(8); break;
                    // Columns declared as varchar or char also go out as NVARCHAR with this fixed
                    // collation.
                    case ColType.NVarChar: U8(0xE7); U16(c.Long ? 0xFFFF : 8000); Bytes(Collation); break;
                    case ColType.Binary: U8(0xA5); U16(c.Long ? 0xFFFF : 8000); break;
                }
                BVarChar(c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name);
            }
        }

        /// <summary>Writes one ROW token; values are already converted to the columns' types.</summary>
        public void Row(List<Column> cols, object[] values)
        {
            U8(0xD1);
            for (int i = 0; i < cols.Count; i++)
            {
                Column c = cols[i];
                object v = values[i];
                if (v == null)
                {
                    if (c.Type == ColType.NVarChar || c.Type == ColType.Binary)
                    {
                        if (c.Long) I64(-1); else U16(0xFFFF);
                    }
                    else
                        U8(0);
                    continue;
                }
                switch (c.Type)
                {
                    case ColType.Int: U8(4); I32((int)v); break;
                    case ColType.SmallInt: U8(2); U16((short)v); break;
                    case ColType.BigInt: U8(8); I64((long)v); break;
                    case ColType.TinyInt: U8(1); U8((byte)v); break;
                    case ColType.Bit: U8(1); U8((bool)v ? 1 : 0); break;
                    case ColType.Float: U8(8); Bytes(BitConverter.GetBytes((double)v)); break;
                    case ColType.Guid: U8(16); Bytes(((Guid)v).ToByteArray()); break;
                    case ColType.DateTime:
                        {
                            DateTime d = (DateTime)v;
                            U8(8);
                            I32((d.Date - Epoch).Days);
                            I32((int)Math.Min(Math.Round((d - d.Date).Ticks / (TimeSpan.TicksPerSecond / 300.0)), 300 * 86400 - 1));
                            break;
                        }
                    case ColType.Decimal:
                        {
                            decimal d = (decimal)v;
                            BigInteger unscaled = new BigInteger(decimal.Round(Math.Abs(d) * Pow10(c.Scale), 0));
                            byte[] b = new byte[16];
                            unscaled.TryWriteBytes(b, out _, isUnsigned: true);
                            U8(17); U8(d < 0 ? 0 : 1); Bytes(b);
                            break;
                        }
                    case ColType.NVarChar:
                    case ColType.Binary:
                        {
                            byte[] b = v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                            if (c.Long)
                            {
                                I64(b.Length);
                                if (b.Length > 0) { I32(b.Length); Bytes(b); }
                                I32(0);
                            }
                            else
                            {
                                U16(b.Length); Bytes(b);
                            }
                            break;
                        }
                }
            }
        }

        public static decimal Pow10(int n)
        {
            decimal p = 1;
            for (int i = 0; i < n; i++) p *= 10;
            return p;
        }
    }
}
