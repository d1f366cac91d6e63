/*
 * Resolves data file paths, preferring the external data directory and falling back to the
 * packaged inner path. It reads files as CSV rows, as repeating-key XOR-decrypted text or
 * protobuf, as raw bytes or as textures. The static m_builder serializer is shared by ReadPbFile
 * for loading and PBSerialize for writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LocalDataProto;
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;

public class KKFileUtils
{
    public static LocalDataProtoSerializer m_builder = new LocalDataProtoSerializer();

    /// <summary>
    /// Each line is split on every comma with no quote handling. The method returns true or throws.
    /// Any failure is rethrown as a plain Exception whose message starts with the file name.
    /// </summary>
    public static bool ReadCSVFile(List<string[]> dataList, string fileName)
    {
        try
        {
            StreamReader sr = new StreamReader(GetFilePath(fileName), System.Text.Encoding.UTF8);

            string line;
            while ((line = sr.ReadLine()) != null)
            {
                string[] list = line.Split(',');

                dataList.Add(list);
            }

            return true;

        }
        catch (Exception ee)
        {
            throw new Exception(fileName + ", " + ee.Message.ToString());
        }
    }

    public static string GetFilePath(string fileName)
    {
        // fileName is appended directly, so it must begin with its own separator, as
        // "/AssetBundles/Textures/" does. The fallback path is returned without checking that it
        // exists.
        string path = String.Format("{0}{1}", KKAppManager.GetDataPath(), fileName);
 
        if (!File.Exists(path))
        {
			path = String.Format("{0}!assets{1}", KKAppManager.GetInnerDataPath(), fileName);
        }

        return path;
    }

    /// <summary>
    /// XORs in place with the key repeated, so applying it twice restores the data. With a 3-byte
    /// key, byte index 4 uses key byte 1.
    /// </summary>
    public static void DecryptTextData(byte[] data)
    {
        string key = "<text-key>";
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(key);

        int j = 0;

        for (int i = 0; i < data.Length; i++)
        {
            data[i] = (byte)(data[i] ^ bytes[j]);
            j++;
            if (j >= bytes.Length)
            {
                j = 0;
            }
        }
    }

    public static string ReadXmlFile(string fileName)
    {
        return ReadXmlFile(fileName, true);
    }

    public static string ReadXmlFile(string fileName, bool needDecrypt)
    {
        fileName = GetFilePath(fileName);

        byte[] data = File.ReadAllBytes(fileName);

        if (needDecrypt)
        {
            DecryptTextData(data);

            //convert string
            byte[] conv = new byte[data.Length];

            int at = 0;

            int i;
            // Stops one byte early so the lookahead at i+1 stays in range. Trace for [a,\,n]: a is
            // copied, the pair becomes 10 and i ends at 3, so nothing more is added. For [a,b] the
            // loop exits at i=1 and b is copied below. Empty data yields an empty string.
            for (i = 0; i < data.Length - 1; i++)
            {
                if (data[i] == '\\' && data[i + 1] == 'n')
                {
                    i++;
                    conv[at++] = 10; //10 is '\n'ASCII
                }
                else
                {
                    conv[at++] = data[i];
                }
            }

            if (i < data.Length)
            {
                conv[at++] = data[i];
            }

            return System.Text.Encoding.UTF8.GetString(conv, 0, at);
        }
        else
        {
            // Without decryption, the two-character \n sequences are left as they are.
            return System.Text.Encoding.UTF8.GetString(data);
        }
    }

    public static void ReadPbFile<T>(string fileName, T instance)
    {
        // Uses the same repeating-key XOR as DecryptTextData, but with its own key.
        byte[] data = File.ReadAllBytes(GetFilePath(fileName));

        //---解密
        string key = "<pb-key>";
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(key);
        int j = 0;  
        for (int i = 0; i < data.Length; i++)  
        {  
            data[i] = (byte)(data[i] ^ bytes[j]);
            j++;  
            if (j >= bytes.Length)  
            {  
                j = 0;  
            }
        }

        //---载入模型
		MemoryStream ms = new MemoryStream(data);
        // The runtime type of instance is passed, so fields are filled into the existing object. A
        // null instance throws here.
        Type t = instance.GetType();
        m_builder.Deserialize(ms, instance, t);
	}

	//---返回序列化结果
	public static byte[] PBSerialize<T>(T protobuf)
	{
		MemoryStream ms = new MemoryStream();
		m_builder.Serialize(ms, protobuf);
		byte[] buf = new byte[ms.Length];

		// Rewinds before the copy, because Serialize leaves the position at the end.
		ms.Seek(0, SeekOrigin.Begin);
		ms.Read(buf, 0, (int)ms.Length);

		return buf;
	}

	//---读取文件
    public static byte[] ReadFileBytes(string fileName)
    {
        fileName = GetFilePath(fileName);

		byte[] data = null;

		// Any exception, including a missing file, yields null instead of throwing.
		try
        {
            data = File.ReadAllBytes(fileName);
		}
		catch (Exception)
		{
            data = null;
		}

		return data;
    }

    public static Texture2D CreateTextureFromFile(string fileName)
    {
        byte[] bytes = ReadFileBytes("/AssetBundles/Textures/" + fileName);

        if (bytes == null)
        {
            return null;
        }

        // The format is chosen by a case-sensitive ".jpg" substring anywhere in the name.
        // LoadImage replaces the 2x2 placeholder size with the image's real size.
        if (fileName.Contains(".jpg"))
        {
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
            texture.LoadImage(bytes);
            return texture;
        }
        else
        {
            Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            texture.LoadImage(bytes);
            return texture;
        }
    }
}
