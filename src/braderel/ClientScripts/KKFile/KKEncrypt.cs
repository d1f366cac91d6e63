/*
 * Reversible XOR helpers. Ints and longs are XORed with a fixed constant. Numbers are first
 * formatted as text and then XORed character by character against a repeating key, and byte arrays
 * against a repeating ASCII key. Because XOR undoes itself, one routine both encodes and decodes,
 * and the Decrypt methods parse the text back after decoding.
 */
using System.Text;

public sealed class KKEncrypt
{
	/// <summary>
	/// Applying this twice gives back the input, so EnDecryptInt(EnDecryptInt(x)) equals x;
	/// EnDecryptLong works the same way with its own constant.
	/// </summary>
	public static int EnDecryptInt(int src)
	{
        return src ^ 33369324;
	}

	public static  long EnDecryptLong(long src)
	{
        return src ^ 99725423;
	}

    public static char[] EncryptDouble(double src)
    {
        string data_str = src.ToString();
        char[] src_chars = data_str.ToCharArray();
        return EnDecryptChars(src_chars);
    }

    /// <summary>
    /// Decodes the characters to text and parses it; if the text does not parse, TryParse leaves
    /// data_d at 0 and 0 is returned. DecryptFloat, DecryptLong and DecryptInt follow the same
    /// pattern.
    /// </summary>
    public static double DecryptDouble(char[] src)
    {
        char[] dst_chars = EnDecryptChars(src);
        string data_str = new string(dst_chars);

        double data_d = 0;
        bool flag = double.TryParse(data_str, out data_d);

        return data_d;
    }

	/// <summary>
	/// The key index j wraps to 0 at the key length, so a three-character key covers a
	/// seven-character input at positions 0,1,2,0,1,2,0. The result is a new array of the same
	/// length, and src is left unchanged.
	/// </summary>
	public static char[] EnDecryptChars(char[] src)
	{
		char[] pattern = "<chars-key>".ToCharArray();

		char[] ret = new char[src.Length];

		int j = 0;
		
		for (int i = 0; i < src.Length; ++i)
		{
			ret[i] = (char)(src[i] ^ pattern[j]);
            ++j;

            if(j >= pattern.Length)
            {
                j = 0;
            }
		}

		return ret;
	}

    /// <summary>
    /// Same repeating-key XOR as EnDecryptChars, but over bytes, with the key taken as ASCII bytes.
    /// </summary>
    public static byte[] EnDecryptBytes(byte[] src)
    {
        byte[] pattern = Encoding.ASCII.GetBytes("<bytes-key>");

        byte[] ret = new byte[src.Length];

        int j = 0;

        for (int i = 0; i < src.Length; ++i)
        {
            ret[i] = (byte)(src[i] ^ pattern[j]);
            ++j;

            if (j >= pattern.Length)
            {
                j = 0;
            }
        }

        return ret;
    }

    public static char[] EncryptFloat(float src)
    {
        string data_str = src.ToString();
        char[] src_chars = data_str.ToCharArray();
        return EnDecryptChars(src_chars);
    }

    public static float DecryptFloat(char[] src)
    {
        char[] dst_chars = EnDecryptChars(src);
        string data_str = new string(dst_chars);

        float data_f = 0;
        bool flag = float.TryParse(data_str, out data_f);

        return data_f;
    }

    public static char[] EncryptLong(long src)
    {
        string data_str = src.ToString();
        char[] src_chars = data_str.ToCharArray();
        return EnDecryptChars(src_chars);
    }

    public static long DecryptLong(char[] src)
    {
        char[] dst_chars = EnDecryptChars(src);
        string data_str = new string(dst_chars);

        long data_d = 0;
        bool flag = long.TryParse(data_str, out data_d);

        return data_d;
    }

    public static char[] EncryptInt(int src)
    {
        string data_str = src.ToString();
        char[] src_chars = data_str.ToCharArray();
        return EnDecryptChars(src_chars);
    }

    public static int DecryptInt(char[] src)
    {
        char[] dst_chars = EnDecryptChars(src);
        string data_str = new string(dst_chars);

        int data_d = 0;
        bool flag = int.TryParse(data_str, out data_d);

        return data_d;
    }

	/// <summary>
	/// Unlike EnDecryptBytes, this changes source in place using the caller's key and returns
	/// nothing. Running it again with the same key restores the data.
	/// </summary>
	public static void PmMapEncrypt(string key, byte[] source)  
	{
		byte [] bytes = Encoding.ASCII.GetBytes(key);  
		
		int j = 0;  
		
		for (int i = 0; i < source.Length; i++)  
		{  
			source[i] = (byte)(source[i] ^ bytes[j]);  
			j++;  
			if (j >= bytes.Length)  
			{  
				j = 0;  
			}  
		}  
	}
	
	public static void PmMapDecrypt(string key, byte[] source)  
	{

	}
}
