/*
 * Byte and string encoding helpers grouped in three nested static classes. DES encrypts or
 * decrypts a byte array with one key used as both key and IV. Base64 converts between bytes, UTF-8
 * text and base64 strings. ZED is a keyed, reversible byte scramble: EncryptE applies a per-byte
 * add-and-XOR pass, then Inversion, Overturn and Offset with settings taken from a check digit of
 * the key. DecryptE undoes those steps in reverse order, and the string forms wrap this with UTF-8
 * and base64 so the result is text.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

namespace TorvoNia
{
    class EncryptUtils
    {
        public EncryptUtils()
        {
        }

        public static class DES
        {

            /// <summary>
            /// DES takes an 8-byte key, and another length makes the Key setter throw.
            /// FlushFinalBlock writes the padded last block, so the output is a whole number of
            /// 8-byte blocks.
            /// </summary>
            public static byte[] Encrypt(byte[] src, byte[] key)
            {
                DESCryptoServiceProvider desCryptoSP = new DESCryptoServiceProvider();
                desCryptoSP.Key = key;
                desCryptoSP.IV = key;

                MemoryStream desMemStream = new MemoryStream();
                CryptoStream desCryptoStream = new CryptoStream(desMemStream,
                                                                desCryptoSP.CreateEncryptor(),
                                                                CryptoStreamMode.Write);

                desCryptoStream.Write(src, 0, src.Length);
                desCryptoStream.FlushFinalBlock();

                long len = desMemStream.Length;
                if (len <= 0)
                {
                    return null;
                }
                byte[] enc = desMemStream.ToArray();
                return enc;
            }

            /// <summary>
            /// Throws if the input is not valid padded ciphertext for the key. A plaintext of zero
            /// bytes comes back as null rather than an empty array.
            /// </summary>
            public static byte[] Decrypt(byte[] src, byte[] key)
            {
                DESCryptoServiceProvider desCryptoSP = new DESCryptoServiceProvider();
                desCryptoSP.Key = key;
                desCryptoSP.IV = key;

                MemoryStream desMemStream = new MemoryStream();
                CryptoStream desCryptoStream = new CryptoStream(desMemStream,
                                                                desCryptoSP.CreateDecryptor(),
                                                                CryptoStreamMode.Write);

                desCryptoStream.Write(src, 0, src.Length);
                desCryptoStream.FlushFinalBlock();

                long len = desMemStream.Length;
                if (len <= 0)
                {
                    return null;
                }
                byte[] enc = desMemStream.ToArray();
                return enc;
            }
        }

        public static class Base64
        {
            public static string EncodeString(string src)
            {
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(src);
                return EncryptUtils.Base64.Encode(buffer);
            }

            /// <summary>
            /// Any failure, such as text that is not valid base64, yields null instead of an
            /// exception.
            /// </summary>
            public static string DecodeString(string str)
            {
                try
                {
                    byte[] bts = EncryptUtils.Base64.Decode(str);
                    return System.Text.Encoding.UTF8.GetString(bts);
                }
                catch (System.Exception)
                {

                }
                return null;
            }

            public static string Encode(byte[] data)
            {
                return Convert.ToBase64String(data, 0, data.Length);
            }

            //Convert character strings to original binary data
            public static byte[] Decode(string str)
            {
                return Convert.FromBase64String(str);
            }
        }

        public static class ZED
        {
            private const byte offsetKey = 18;
            private const byte indexKey = 121;

            private static readonly System.Text.Encoding encoding = System.Text.Encoding.UTF8;

            /// <summary>
            /// The round trip is UTF-8 bytes, then EncryptE, then base64; Decrypt reverses it and
            /// needs the same key string.
            /// </summary>
            public static string Encrypt(string src, string encryptKey)
            {
                byte[] keys = encoding.GetBytes(encryptKey);

                byte[] bts = encoding.GetBytes(src);

                bts = EncryptE(bts, keys);

                return EncryptUtils.Base64.Encode(bts);
            }

            public static string Decrypt(string src, string encryptKey)
            {
                byte[] keys = encoding.GetBytes(encryptKey);

                byte[] bts = EncryptUtils.Base64.Decode(src);

                bts = DecryptE(bts, keys);
                return encoding.GetString(bts);
            }

            public static byte[] EncryptE(byte[] buffer, byte[] keys)
            {
                // The check digit XORs each key byte modulo 5, so it lies between 0 and 7. Key
                // bytes 7 and 9 give 2 XOR 4 = 6, which means every byte is inverted, the whole
                // array is reversed and each byte is shifted by 6.
                int index = EncryptUtils.GetCheckDigit(keys, 0, keys.Length);
                // This step writes to a new array, so the caller's buffer is left unchanged, and
                // the later steps change that new array in place.
                buffer = Encrypt(buffer, keys);
                buffer = EncryptUtils.Inversion(buffer, 0, buffer.Length, index % 2, 255);
                buffer = EncryptUtils.Overturn(buffer, 0, buffer.Length, index % 3);
                buffer = EncryptUtils.Offset(buffer, 0, buffer.Length, index % 2, index % 128);
                return buffer;
            }

            public static byte[] DecryptE(byte[] buffer, byte[] keys)
            {
                int index = EncryptUtils.GetCheckDigit(keys, 0, keys.Length);
                // The negated shift undoes Offset. Unlike EncryptE, these three steps modify the
                // caller's buffer in place before the final pass copies into a new array.
                buffer = EncryptUtils.Offset(buffer, 0, buffer.Length, index % 2, -index % 128);
                buffer = EncryptUtils.Overturn(buffer, 0, buffer.Length, index % 3);
                buffer = EncryptUtils.Inversion(buffer, 0, buffer.Length, index % 2, 255);
                buffer = Decrypt(buffer, keys);
                return buffer;
            }

            public static byte[] Encrypt(byte[] buffer, string password)
            {
                return Encrypt(buffer, System.Text.Encoding.UTF8.GetBytes(password));
            }

            /// <summary>
            /// Output has the same length as the input, and a null buffer gives an empty array.
            /// </summary>
            public static byte[] Encrypt(byte[] buffer, byte[] keys)
            {
                int len = buffer != null ? buffer.Length : 0;
                byte[] dest = new byte[len];
                EncryptUtils.ZED.Encrypt(buffer, keys, dest, 0);
                return dest;
            }

            /// <summary>
            /// For each byte, key = keys[i mod n] + (121 - i mod 121), wrapped to a byte; with no
            /// key bytes it comes from the position alone. The byte is shifted up by 18 + n + key
            /// and then XORed with key. For example, with one key byte 10 at i = 0, key is 131, and
            /// input 5 becomes 155, then 155 XOR 131 = 24. The return value is offset plus length,
            /// the index just past the last byte written, so out0 needs that much room.
            /// </summary>
            public static int Encrypt(byte[] buffer, byte[] keys, byte[] out0, int offset)
            {
                int len = buffer != null ? buffer.Length : 0;
                int keysCount = keys != null ? keys.Length : 0;
                for (int i = 0; i < len; i++)
                {
                    byte b = buffer[i];
                    byte _indexKey = (byte)(EncryptUtils.ZED.indexKey - (i % EncryptUtils.ZED.indexKey));
                    byte key = keysCount > 0 ? keys[i % keysCount] : (byte)0;
                    key += _indexKey;
                    b = (byte)((b + (EncryptUtils.ZED.offsetKey + keysCount + key) + 256) % 256);
                    b = (byte)(b ^ key);
                    out0[i + offset] = b;
                }
                return len + offset;
            }

            public static byte[] Decrypt(byte[] buffer, string password)
            {
                return Decrypt(buffer, System.Text.Encoding.UTF8.GetBytes(password));
            }

            public static byte[] Decrypt(byte[] buffer, byte[] keys)
            {
                int len = buffer != null ? buffer.Length : 0;
                byte[] dest = new byte[len];
                EncryptUtils.ZED.Decrypt(buffer, keys, dest, 0);
                return dest;
            }

            /// <summary>
            /// Undoes the pass above by XORing first and then subtracting the same shift: 24 XOR
            /// 131 = 155, and 155 - 150 = 5.
            /// </summary>
            public static int Decrypt(byte[] buffer, byte[] keys, byte[] out0, int offset)
            {
                int len = buffer != null ? buffer.Length : 0;
                int keysCount = keys != null ? keys.Length : 0;
                for (int i = 0; i < len; i++)
                {
                    byte b = buffer[i];
                    byte _indexKey = (byte)(EncryptUtils.ZED.indexKey - (i % EncryptUtils.ZED.indexKey));
                    byte key = keysCount > 0 ? keys[i % keysCount] : (byte)0;
                    key += _indexKey;
                    b = (byte)(b ^ key);
                    b = (byte)((b - (EncryptUtils.ZED.offsetKey + keysCount + key) + 256) % 256);
                    out0[i + offset] = b;
                }
                return len + offset;
            }
        }

        /// <summary>
        /// Swaps byte i with its mirror from the end. Interval 0 reverses the whole range, while
        /// interval k swaps only pairs where i is a multiple of k + 1. Each swap undoes itself, so
        /// applying this twice with the same settings restores the data.
        /// </summary>
        public static byte[] Overturn(byte[] source, int offset, int size, int interval)
        {
            for (int size3 = size / 2, i = 0; i < size3; i++)
            {
                if ((interval > 0) && ((i % (interval + 1)) != 0))
                {
                    continue;
                }
                byte temp = source[offset + i];
                source[offset + i] = source[offset + size - i - 1];
                source[offset + size - i - 1] = temp;
            }
            return source;
        }

        //reverse
        public static byte[] Inversion(byte[] source, int offset, int size, int interval, int inv)
        {
            for (int size2 = size, j = 0; j < size2; j++)
            {
                if ((interval > 0) && ((j % (interval + 1)) != 0))
                {
                    continue;
                }
                source[offset + j] = (byte)(source[j + offset] ^ inv);
            }
            return source;
        }

        //offset conversion
        public static byte[] Offset(byte[] source, int start, int size, int interval, int offset0)
        {
            for (int size2 = size, i = 0; i < size2; i++)
            {
                if ((interval > 0) && ((i % (interval + 1)) != 0))
                {
                    continue;
                }
                byte src = source[start + i];

                int c0 = (255 & src);
                int recc = (c0 + offset0) % 256;
                source[start + i] = (byte)recc;
            }
            return source;
        }

        private static int GetCheckDigit(byte[] buffer, int offset, int size)
        {
            int result = 0;
            for (int i = 0; i < size; i++)
            {
                byte b = buffer[i + offset];
                result ^= b % 5;
            }
            return result;
        }
    };
}
