/*
 * Encodes strings to MessagePack and decodes MessagePack bytes, either as a single string or as a
 * tree of plain .NET objects. Each decoder moves one shared position through the byte array by
 * reference. Parse calls itself for every array element and every map key and value, so nested
 * data is read depth-first in a single pass. All multi-byte lengths and numbers are big-endian.
 * Truncated input returns null or an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VietHoaAIWhereWindsMeet
{
    public static class MsgPackStr
    {
        // Encodes a string to MsgPack format
        public static byte[] Encode(string str)
        {
            byte[] strBytes = Encoding.UTF8.GetBytes(str);
            int length = strBytes.Length;
            // The smallest header that fits the UTF-8 byte length is chosen, not the character
            // count. For example, "abc" becomes A3 61 62 63, and a 300-byte string becomes DA 01
            // 2C followed by the bytes.
            if (length <= 31)
            {
                // fixstr
                byte header = (byte)(0xA0 | length);
                byte[] output = new byte[1 + length];
                output[0] = header;
                Array.Copy(strBytes, 0, output, 1, length);
                return output;
            }
            else if (length <= 0xFF)
            {
                byte header = 0xD9;
                byte[] output = new byte[2 + length];
                output[0] = header;
                output[1] = (byte)length;
                Array.Copy(strBytes, 0, output, 2, length);
                return output;
            }
            else if (length <= 0xFFFF)
            {
                byte header = 0xDA;
                byte[] output = new byte[3 + length];
                output[0] = header;
                // Big-endian 16-bit length, high byte first: 300 is 0x012C, written as 01 then 2C.
                output[1] = (byte)((length >> 8) & 0xFF);
                output[2] = (byte)(length & 0xFF);
                Array.Copy(strBytes, 0, output, 3, length);
                return output;
            }
            else
            {
                byte header = 0xDB;
                byte[] output = new byte[5 + length];
                output[0] = header;
                output[1] = (byte)((length >> 24) & 0xFF);
                output[2] = (byte)((length >> 16) & 0xFF);
                output[3] = (byte)((length >> 8) & 0xFF);
                output[4] = (byte)(length & 0xFF);
                Array.Copy(strBytes, 0, output, 5, length);
                return output;
            }
        }

        // Decodes a MsgPack string back into a string
        public static string Decode(byte[] bytes)
        {
            int index = 0;
            return DecodeString(bytes, ref index);
        }

        private static string DecodeString(byte[] bytes, ref int index)
        {
            // Empty input, or input already consumed, decodes as an empty string. A null array
            // throws on this length check.
            if (index >= bytes.Length)
            {
                return "";
            }

            byte header = bytes[index++];

            int length = 0;
            if ((header & 0xE0) == 0xA0) // fixstr (101xxxxx)
            {
                length = header & 0x1F;
            }
            else if (header == 0xD9) // str 8
            {
                length = bytes[index++];
            }
            else if (header == 0xDA) // str 16
            {
                length = (bytes[index++] << 8) | bytes[index++];
            }
            else if (header == 0xDB) // str 32
            {
                length = (bytes[index++] << 24) | (bytes[index++] << 16) | (bytes[index++] << 8) | bytes[index++];
            }
            else
            {
                // The rollback leaves index on the unrecognised marker. Any non-string value
                // therefore yields an empty string, which cannot be told apart from a real empty
                // string.
                index--; // rollback
                return "";
            }

            // A declared length that runs past the end of the buffer yields an empty string
            // instead of a partial read.
            if (index + length > bytes.Length)
            {
                return "";
            }

            byte[] strBytes = new byte[length];
            Array.Copy(bytes, index, strBytes, 0, length);
            index += length;

            return Encoding.UTF8.GetString(strBytes);
        }

        // Decodes MsgPack bytes into a generic object (string, int, long, ulong, float, double, byte[], bool, List<object>, Dictionary<string, object>)
        public static object DecodeToObject(byte[] data)
        {
            if (data == null || data.Length == 0) return null;
            int pos = 0;
            return Parse(data, ref pos);
        }

        /// <summary>
        /// Reads one value at pos and leaves pos just past it. Integers come back as the smallest
        /// of int, long or ulong that holds them. Strings, binary data, floats, booleans and nil
        /// map to string, byte[], float or double, bool and null.
        /// </summary>
        private static object Parse(byte[] data, ref int pos)
        {
            if (pos >= data.Length) return null;
            byte b = data[pos++];

            // Bytes 0x00 to 0x7F are the value itself, so 0x05 decodes to 5.
            if (b <= 0x7F) return (int)b; // positive fixint
            if (b >= 0x80 && b <= 0x8F) // fixmap
            {
                int len = b - 0x80;
                var dict = new Dictionary<string, object>();
                for (int i = 0; i < len; i++)
                {
                    // Map keys of any type become strings through ToString, so an integer key 1
                    // becomes "1". A nil key is read and then dropped with its value. A repeated
                    // key keeps the last value.
                    string key = Parse(data, ref pos)?.ToString();
                    object value = Parse(data, ref pos);
                    if (key != null) dict[key] = value;
                }
                return dict;
            }
            if (b >= 0x90 && b <= 0x9F) // fixarray
            {
                int len = b - 0x90;
                var list = new List<object>();
                for (int i = 0; i < len; i++)
                {
                    list.Add(Parse(data, ref pos));
                }
                return list;
            }
            if (b >= 0xA0 && b <= 0xBF) // fixstr
            {
                int len = b - 0xA0;
                if (pos + len > data.Length) return "";
                string str = Encoding.UTF8.GetString(data, pos, len);
                pos += len;
                return str;
            }

            // Bytes 0xE0 to 0xFF are negative values: 0xFF reinterpreted as sbyte is -1, and 0xE0
            // is -32.
            if (b >= 0xE0) return (int)(sbyte)b; // negative fixint

            switch (b)
            {
                case 0xC0: return null;
                case 0xC2: return false;
                case 0xC3: return true;
                case 0xC4: // bin 8
                case 0xC5: // bin 16
                case 0xC6: // bin 32
                    {
                        // The marker offset picks the width of the length field: 0xC4 gives 1 << 0
                        // = 1 byte, 0xC5 gives 2, and 0xC6 gives 4.
                        int size = 1 << (b - 0xC4);
                        if (pos + size > data.Length) return null;
                        int len = (int)ReadUInt(data, ref pos, size);
                        if (pos + len > data.Length) return null;
                        byte[] bin = new byte[len];
                        Array.Copy(data, pos, bin, 0, len);
                        pos += len;
                        return bin;
                    }
                case 0xCA: // float 32
                    {
                        if (pos + 4 > data.Length) return null;
                        // ReadUInt builds the bit pattern in host order, and GetBytes and ToSingle
                        // use that same order, so the IEEE bits pass through unchanged.
                        return BitConverter.ToSingle(BitConverter.GetBytes((uint)ReadUInt(data, ref pos, 4)), 0);
                    }
                case 0xCB: // float 64
                    {
                        if (pos + 8 > data.Length) return null;
                        return BitConverter.Int64BitsToDouble((long)ReadUInt(data, ref pos, 8));
                    }
                case 0xCC: // uint 8
                case 0xCD: // uint 16
                case 0xCE: // uint 32
                case 0xCF: // uint 64
                    {
                        int size = 1 << (b - 0xCC);
                        if (pos + size > data.Length) return null;
                        ulong value = ReadUInt(data, ref pos, size);
                        // Unsigned values take the narrowest type that fits. For example, 200
                        // comes back as int, 2^40 as long, and anything above long.MaxValue stays
                        // ulong.
                        if (value <= int.MaxValue) return (int)value;
                        if (value <= long.MaxValue) return (long)value;
                        return value;
                    }
                case 0xD0: // int 8
                case 0xD1: // int 16
                case 0xD2: // int 32
                case 0xD3: // int 64
                    {
                        int size = 1 << (b - 0xD0);
                        if (pos + size > data.Length) return null;
                        // The shift moves the sign bit of the read width up to bit 63 so that the
                        // arithmetic right shift extends it. For one byte 0xFF the shift is 56:
                        // 0xFF << 56 cast to long is negative, and >> 56 gives -1.
                        int shift = 64 - 8 * size;
                        // The shift is applied to the unsigned value before the cast, so no bits
                        // are lost before sign extension.
                        long value = (long)(ReadUInt(data, ref pos, size) << shift) >> shift;
                        if (value >= int.MinValue && value <= int.MaxValue) return (int)value;
                        return value;
                    }
                case 0xD9: // str 8
                    {
                        if (pos + 1 > data.Length) return "";
                        int len = data[pos++];
                        if (pos + len > data.Length) return "";
                        string str = Encoding.UTF8.GetString(data, pos, len);
                        pos += len;
                        return str;
                    }
                case 0xDA: // str 16
                    {
                        if (pos + 2 > data.Length) return "";
                        int len = (data[pos++] << 8) | data[pos++];
                        if (pos + len > data.Length) return "";
                        string str = Encoding.UTF8.GetString(data, pos, len);
                        pos += len;
                        return str;
                    }
                case 0xDB: // str 32
                    {
                        if (pos + 4 > data.Length) return "";
                        int len = (data[pos++] << 24) | (data[pos++] << 16) | (data[pos++] << 8) | data[pos++];
                        if (pos + len > data.Length) return "";
                        string str = Encoding.UTF8.GetString(data, pos, len);
                        pos += len;
                        return str;
                    }
                // Unlike the fixed forms, these lengths come from a following 2- or 4-byte field.
                // A missing length field returns null, and elements that run out of data come back
                // as null entries.
                case 0xDC: // array 16
                    {
                        if (pos + 2 > data.Length) return null;
                        int len = (data[pos++] << 8) | data[pos++];
                        var list = new List<object>();
                        for (int i = 0; i < len; i++)
                        {
                            list.Add(Parse(data, ref pos));
                        }
                        return list;
                    }
                case 0xDD: // array 32
                    {
                        if (pos + 4 > data.Length) return null;
                        int len = (data[pos++] << 24) | (data[pos++] << 16) | (data[pos++] << 8) | data[pos++];
                        var list = new List<object>();
                        for (int i = 0; i < len; i++)
                        {
                            list.Add(Parse(data, ref pos));
                        }
                        return list;
                    }
                case 0xDE: // map 16
                    {
                        if (pos + 2 > data.Length) return null;
                        int len = (data[pos++] << 8) | data[pos++];
                        var dict = new Dictionary<string, object>();
                        for (int i = 0; i < len; i++)
                        {
                            string key = Parse(data, ref pos)?.ToString();
                            object val = Parse(data, ref pos);
                            if (key != null) dict[key] = val;
                        }
                        return dict;
                    }
                case 0xDF: // map 32
                    {
                        if (pos + 4 > data.Length) return null;
                        int len = (data[pos++] << 24) | (data[pos++] << 16) | (data[pos++] << 8) | data[pos++];
                        var dict = new Dictionary<string, object>();
                        for (int i = 0; i < len; i++)
                        {
                            string key = Parse(data, ref pos)?.ToString();
                            object val = Parse(data, ref pos);
                            if (key != null) dict[key] = val;
                        }
                        return dict;
                    }
            }
            // Any marker not handled above, such as the ext types, yields null after only the
            // marker byte has been consumed.
            return null;
        }

        // Reads a big-endian unsigned integer of size bytes
        private static ulong ReadUInt(byte[] data, ref int pos, int size)
        {
            ulong value = 0;
            // Each pass shifts the earlier bytes up by 8 bits. Bytes 01 2C read with size 2 give
            // 0x012C = 300. The caller must check first that size bytes remain.
            for (int i = 0; i < size; i++) value = (value << 8) | data[pos++];
            return value;
        }
    }
}
