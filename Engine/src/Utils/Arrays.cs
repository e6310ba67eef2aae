/*
 * Static helpers that compare arrays element by element and convert byte arrays to and from
 * space-separated, two-digit upper-case hex text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Engine.Utils
{
    /// <summary>
    /// Arrays.
    /// </summary>
    public class Arrays
    {
        /// <summary>
        /// Equals.
        /// </summary>
        /// <param name="a1">A1</param>
        /// <param name="a2">A2</param>
        /// <returns>A1==A2</returns>
        public static bool Equal(Array a1, Array a2)
        {
            // The same reference, including both being null, counts as equal.
            if (a1 == a2) return true;

            if (a1 == null || a2 == null) return false;

            if (a1.Length != a2.Length) return false;            
            
            IList ilA1 = a1;            
            IList ilA2 = a2;

            for (int i = 0; i < a1.Length; i++)
            {
                // object.Equals on boxed elements also compares their types, so int 1 and long 1
                // differ.
                if (!object.Equals(ilA1[i], ilA2[i])) return false;
            }

            return true;
        }

        public static string ArrayToString(byte[] bytes,int size)
        {
            // Copies the first size bytes before formatting; a size above the array length throws.
            byte[] temp = new byte[size];
            Array.Copy(bytes, temp, size);
            return ArrayToString(temp);
        }
        /// <summary>
        /// Массива байт в строку.
        /// </summary>
        /// <param name="bytes">Массива.</param>
        /// <returns>Строка.</returns>
        public static string ArrayToString(byte[] bytes)
        {
            if (bytes == null) return string.Empty;

            StringBuilder detectorAddressAsString = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                string byteStringValue = Convert.ToString(bytes[i], 16);
                // Single hex digits get a leading zero, so {0x0A, 0xFF} becomes "0A FF" after Trim
                // drops the last space.
                if (byteStringValue.Length == 1) byteStringValue = "0" + byteStringValue;
                detectorAddressAsString.Append(byteStringValue.ToUpper() + " ");
            }

            return detectorAddressAsString.ToString().Trim();
        }

        /// <summary>
        /// Строка в массив байт.
        /// </summary>
        /// <param name="data">Строка.</param>
        /// <returns>Массив.</returns>
        public static byte[] StringToArray(string data)
        {
            // Repeated spaces yield no empty tokens, and each token is parsed in base 16, so "0a
            // FF" gives {10, 255}; a token above FF throws.
            string[] dataBytes = data.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            byte[] bytes = new byte[dataBytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(dataBytes[i], 16);
            }

            return bytes;
        }
    }
}
