/*
 * Converts bytes to and from text; hex output is uppercase pairs separated by spaces, e.g.
 * {0x0A,0xFF} gives "0A FF".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class BytesExtensions
    {
        public static string ToHexString(this byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", " ");
        }

        public static string ToHexString(this List<byte> bytes)
        {
            return BitConverter.ToString(bytes.ToArray()).Replace("-", " ");
        }

        public static string ToBase64String(this byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        public static byte[] FromHextStringToBytes(this string str)
        {
            // Parses two hex digits at each index divisible by three, so "0A FF" reads indices 0
            // and 3; a lone trailing digit makes Substring throw.
            return Enumerable.Range(0, str.Length).Where(x => x % 3 == 0).Select(x => Convert.ToByte(str.Substring(x, 2), 16)).ToArray();
        }
    }
}
