/*
 * Sends HTTP POST requests through HttpMgr and converts between dictionaries and form-encoded
 * text. Post wraps the caller's byte-array callback in an HttpMgr callback. Urldecord splits text
 * on '&' and '=' and decodes each part with UrlDecode. Urlencode joins pairs with UrlEncode. Both
 * codecs work byte by byte in the given encoding, with help from the hex-digit helpers.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Text;

public class HttpUtils {
    public delegate void HttpCallback(byte[] buffer);

    const string hex16chars = "0123456789ABCDEF";

    public static bool Post(string url, byte[] buffer, HttpCallback callback)
    {
        // When no callback is supplied, callback2 stays null and null is what gets handed to
        // HttpMgr.
        HttpMgr.HttpCallback callback2 = null;
        if (callback != null)
        {
            callback2 = delegate(HttpMgr.HttpInterface obj){
                // Only m_httpData from the HttpMgr result is forwarded to the caller.
                byte[] data = obj.m_httpData;
                callback(data);
            };
        }
        HttpMgr.HttpRequest(url, callback2, buffer, false);
        // The return value is true in every case, so the outcome of the request arrives only
        // through the callback.
        return true;
    }

    public static bool Urldecord(string url, Dictionary<string, string> params0)
    {
        Encoding encoding = System.Text.Encoding.UTF8;
        string str = (url == null) ? string.Empty : url;
        string[] arr = str.Split(new char[] { '&' });
        int len = ((arr == null) ? (0) : (arr.Length));
        for (int i = 0; i < len; i++)
        {
            string one = arr[i];
            if (one == null)
            {
                continue;
            }
            // Only the first two pieces are used, so "a=b=c" yields key "a" and value "b". A piece
            // without '=' is skipped.
            string[] arr2 = one.Split(new char[] { '=' });
            int len2 = ((arr2 == null) ? (0) : (arr2.Length));
            if (len2 < 2)
            {
                continue;
            }
            // Dictionary.Add throws ArgumentException on a repeated key, for example "a=1&a=2".
            params0.Add(UrlDecode(arr2[0], encoding), UrlDecode(arr2[1], encoding));
        }
        return true;
    }

    public static Dictionary<string, string> Urldecord(string url)
    {
        Dictionary<string, string> params0 = new Dictionary<string, string>();
        if (Urldecord(url, params0))
        {
            return params0;
        }
        return null;
    }

    public static string Urlencode<V>(Dictionary<string, V> params0)
    {
        if (params0 == null)
        {
            return null;
        }

        Encoding encoding = System.Text.Encoding.UTF8;
        System.Text.StringBuilder buffer = new System.Text.StringBuilder();
        int cnt = 0;
        foreach (KeyValuePair<string, V> item in params0)
        {
            string key = item.Key;
            V value = item.Value;
            // Pairs with a null key or value are dropped. Because cnt counts only the pairs
            // actually written, no stray '&' is left behind.
            if (key == null || value == null)
            {
                continue;
            }
            if (cnt++ > 0)
            {
                buffer.Append("&");
            }
            buffer.Append(UrlEncode(key, encoding));
            buffer.Append("=");
            buffer.Append(UrlEncode(value.ToString(), encoding));
        }

        return buffer.ToString();
    }

    static bool Is16char(char c)
    {
        return  (c >= '0' && c <= '9') ||
                (c >= 'A' && c <= 'F') ||
                (c >= 'a' && c <= 'f');
    }

    /// <summary>
    /// Returns 0-15 for a hex digit and -1 otherwise. Callers check Is16char first.
    /// </summary>
    static int Get16Byte(char c)
    {
        if (c >= '0' && c <= '9')
        {
            return (c - '0');
        }
        else if (c >= 'A' && c <= 'F')
        {
            return (10 + c - 'A');
        }
        else if (c >= 'a' && c <= 'f')
        {
            return (10 + c-'a');
        }
        return -1;
    }

    public static string UrlEncode(string str, Encoding encoding)
    {
        byte[] bytes = encoding.GetBytes(str);
        StringBuilder buffer = new StringBuilder();
        int len = ((bytes == null) ? (0) : (bytes.Length));
        for (int i = 0; i < len; i++)
        {
            // c须分解成 0-255 的字节
            char c = (char)bytes[i];
            if (c == ' ')
            {
                buffer.Append('+');
            }
            else if (c < '0' && c != '-' && c != '.' ||
                    c < 'A' && c > '9' ||
                    c > 'Z' && c < 'a' && c != '_' ||
                    c > 'z')
            {
                buffer.Append('%');
                // The high nibble comes first and the low nibble second. Since c is at most 255,
                // both indexes stay within 0-15.
                buffer.Append(hex16chars[(c >> 4)]);
                buffer.Append(hex16chars[(c & 0xf)]);
            }
            else
            {
                buffer.Append(c);
            }
        }
        return buffer.ToString();
    }

    public static string UrlDecode(string str, Encoding encoding)
    {
        int len = ((str == null) ? (0) : (str.Length));
        // Each input char produces at most one byte, so len bytes always suffice.
        byte[] bytes = new byte[len];
        int cnt = 0;
        for (int i = 0; i < len; i++)
        {
            char c = str[i];
            if (c == '+')
            {
                bytes[cnt++] = 32;
            }
            else if (c == '%')
            {
                int c2as16 = len - i;
                // This requires two characters after the '%'. A trailing "%4" fails the check and
                // is kept literally.
                if (c2as16 > 2)
                {
                    char b1 = str[i + 1];
                    char b2 = str[i + 2];
                    if (Is16char(b1) && Is16char(b2))
                    {
                        int code = 0;
                        code = Get16Byte(b1) * 16;
                        code += Get16Byte(b2);
                        // "%41" gives 4*16+1 = 65, which is 'A'. The i += 2 skips the two hex
                        // digits.
                        bytes[cnt++] = (byte)code;
                        i += 2;
                        continue;
                    }
                }
                // A malformed escape stores the '%' itself and continues from the next character.
                bytes[cnt++] = (byte)c;
            }
            else
            {
                bytes[cnt++] = (byte)c;
            }
        }
        // Only the first cnt bytes are decoded, because escapes shrink the output.
        return encoding.GetString(bytes, 0, cnt);
    }

}
