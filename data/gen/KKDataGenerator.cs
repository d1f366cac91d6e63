/*
 * Builds the game's encrypted data files from editable sources under data/src. Each JSON table in
 * m_staPbTables is deserialized into its record type and serialized with LocalDataProtoSerializer.
 * It is then read back and serialized again to prove the bytes are stable, XORed with the pb key
 * and written under data/. Afterwards every XML file under data/src/rc2 is checked, parsed only to
 * prove it is well-formed, and XORed with the text key into a .rc2 file at the same relative path
 * under data/Xml/RC2. All paths hang off the root found by FindRoot, so Main stops with exit code
 * 1 before touching any file if no root is found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml;
using LocalDataProto;

// 数据生成器：data/src/pb/*.json（字段名即记录类的字段名）写成加密的 .pb，
// data/src/rc2/*.xml 写成加密的 .rc2，加密方式与 KKFileUtils 读取时相同。
// 用法（在仓库根目录）：dotnet run --project data/gen
public static class KKDataGenerator
{
    private const string CST_PB_KEY = "<pb-key>";        // KKFileUtils.ReadPbFile
    private const string CST_TEXT_KEY = "<text-key>";    // KKFileUtils.DecryptTextData

    // json 源 -> 输出文件 -> 表类型
    private static readonly (string src, string dst, Type type)[] m_staPbTables =
    {
        ("items.json", "Xml/RC2/items.pb", typeof(KKLocalItemList)),
        ("pets.json", "Xml/RC2/pets.pb", typeof(KKLocalCharacterList)),
        ("skill.json", "Xml/RC2/skill.pb", typeof(KKLocalSkillList)),
        ("scene.json", "Xml/RC2/scene.pb", typeof(KKLocalSceneInfo)),
        ("chapter.json", "Xml/RC2/chapter.pb", typeof(KKLocalChapterList)),
        ("allQuest.json", "Xml/RC2/allQuest.pb", typeof(KKLocalQuestCntx)),
        ("quest.json", "Xml/RC2/quest.pb", typeof(List<KKLocalQusetInfo>)),
        ("storyChat.json", "Xml/RC2/storyChat.pb", typeof(List<KKLocalStoryChatInfo>)),
        ("guide.json", "Xml/RC2/guide.pb", typeof(KKTutoriaContext)),
        ("userData.json", "Xml/RC2/userData.pb", typeof(KKLocalUserData)),
        ("Personality.json", "Xml/RC2/Personality.pb", typeof(KKPersonalityInfo)),
        ("activity.json", "Xml/RC2/activity.pb", typeof(KKLocalActiviyInfo)),
        ("ElfCenter.json", "Xml/RC2/ElfCenter.pb", typeof(KKElfCenterInfo)),
        ("vipPrivilege.json", "Xml/RC2/vipPrivilege.pb", typeof(KKlocalVipdataInfo)),
        ("PmMap/110000002.json", "Xml/RC2/PmMap/110000002.pb", typeof(PmMapInfo)),
        ("PmMap/110000003.json", "Xml/RC2/PmMap/110000003.pb", typeof(PmMapInfo)),
        ("PmMap/110000004.json", "Xml/RC2/PmMap/110000004.pb", typeof(PmMapInfo)),
        ("PmMap/110000005.json", "Xml/RC2/PmMap/110000005.pb", typeof(PmMapInfo)),
        ("PmMap/110001098.json", "Xml/RC2/PmMap/110001098.pb", typeof(PmMapInfo)),
        ("PM_Monster_Common.json", "Xml/Characters/ProfilesPb/PM_Monster_Common.pb", typeof(KKCharacterProfile)),
    };

    /// <summary>
    /// Returns 1 only when the repository root is missing; a bad table or XML file throws, so files
    /// written before it stay on disk.
    /// </summary>
    public static int Main(string[] args)
    {
        string root = FindRoot();
        if (root == null)
        {
            Console.Error.WriteLine("KKDataGen: run from the repository (data/src not found)");
            return 1;
        }
        string srcDir = Path.Combine(root, "data", "src");
        string outDir = Path.Combine(root, "data");

        // IncludeFields is needed because the record classes carry public fields. Disallow makes a
        // misspelled or stale JSON key throw rather than be silently dropped from the output.
        JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
        };
        LocalDataProtoSerializer serializer = new LocalDataProtoSerializer();

        foreach (var table in m_staPbTables)
        {
            // Table sources are relative to data/src/pb and may sit in subfolders, as the PmMap
            // entries do.
            string json = File.ReadAllText(Path.Combine(srcDir, "pb", table.src));
            // The target type comes from the table row at runtime, so each JSON file is shaped
            // like its record class (or like a List of records for the quest and story tables).
            object data = JsonSerializer.Deserialize(json, table.type, options);

            MemoryStream ms = new MemoryStream();
            serializer.Serialize(ms, data);
            byte[] plain = ms.ToArray();

            // 按游戏的读法读回，确认与写入的一致
            object back = serializer.Deserialize(new MemoryStream(plain), Activator.CreateInstance(table.type), table.type);
            // The object read back is serialized a second time; comparing the Base64 of both byte
            // arrays is a byte-for-byte equality test, so any value the game's read path would
            // lose or change stops the run.
            MemoryStream again = new MemoryStream();
            serializer.Serialize(again, back);
            if (!Convert.ToBase64String(again.ToArray()).Equals(Convert.ToBase64String(plain)))
            {
                throw new InvalidDataException(table.src + ": read back differs");
            }

            // XOR runs only after the check, on the plain bytes; dst is relative to data/, e.g.
            // data/Xml/RC2/items.pb.
            Write(root, Path.Combine(outDir, table.dst), Xor(plain, CST_PB_KEY));
        }

        string rc2Src = Path.Combine(srcDir, "rc2");
        // AllDirectories keeps nested folders, which reappear as nested folders in the output.
        string[] xmlFiles = Directory.GetFiles(rc2Src, "*.xml", SearchOption.AllDirectories);
        // Ordinal sorting fixes the processing and log order no matter how the filesystem
        // enumerates files.
        Array.Sort(xmlFiles, StringComparer.Ordinal);
        foreach (string file in xmlFiles)
        {
            string text = File.ReadAllText(file, Encoding.UTF8);
            // Rejects an empty file and any two-character backslash-n sequence, which the message
            // says the reader would turn into a line break.
            if (text.Length == 0 || text.Contains("\\n"))
            {
                throw new InvalidDataException(file + ": empty, or holds a literal \\n that the reader would turn into a line break");
            }
            XmlDocument doc = new XmlDocument();
            // LoadXml only validates; a malformed file throws here, and the encrypted bytes are
            // the original text, not a re-serialized document.
            doc.LoadXml(text);

            // For example data/src/rc2/Sub/a.xml gives Sub/a.rc2, written to
            // data/Xml/RC2/Sub/a.rc2.
            string rel = Path.ChangeExtension(Path.GetRelativePath(rc2Src, file), ".rc2");
            // Encodes the text as UTF-8 without a byte-order mark.
            byte[] bytes = new UTF8Encoding(false).GetBytes(text);
            Write(root, Path.Combine(outDir, "Xml", "RC2", rel), Xor(bytes, CST_TEXT_KEY));
        }

        return 0;
    }

    private static string FindRoot()
    {
        // Walks from the working directory up to the filesystem root; null means no ancestor
        // qualified.
        for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
        {
            // A root needs both data/src and src/Game/LocalData, so a stray data/src folder
            // elsewhere is not mistaken for the repository.
            if (Directory.Exists(Path.Combine(dir.FullName, "data", "src")) && Directory.Exists(Path.Combine(dir.FullName, "src", "Game", "LocalData")))
            {
                return dir.FullName;
            }
        }
        return null;
    }

    /// <summary>
    /// Repeating-key XOR. With an 8-byte key, data byte 10 is XORed with key byte 10 % 8 = 2.
    /// Applying it twice restores the input, so the same routine matches the game's decryption.
    /// </summary>
    private static byte[] Xor(byte[] data, string key)
    {
        byte[] pattern = Encoding.ASCII.GetBytes(key);
        byte[] ret = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            ret[i] = (byte)(data[i] ^ pattern[i % pattern.Length]);
        }
        return ret;
    }

    private static void Write(string root, string path, byte[] data)
    {
        // Creates the output folders first, so new subfolders such as PmMap need no manual setup.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
        Console.WriteLine("KKDataGen: " + Path.GetRelativePath(root, path) + " (" + data.Length + " bytes)");
    }
}
