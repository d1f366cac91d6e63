using LitJson;
using System.Text.RegularExpressions;
public class KKStringUtils
{
    /// <summary>  
    /// 是否数字  
    ///   
    /// 1." ".IsNumeric() = false  
    /// 2."".IsNumeric() = false  
    /// 3."1234567890".IsNumeric() = true  
    /// 4."1234567890.123".IsNumeric() = false  
    /// 5."1234567890a".IsNumeric() = false  
    /// </summary>  
    /// <param name="str"></param>  
    public static bool IsNumeric(char ch)
    {
        if (ch >= '0' && ch <= '9') return true;
        else return false;
    }

    public static bool IsNumeric(string str)
    {
        if (string.IsNullOrEmpty(str)) return false;

        char[] chs = str.ToCharArray();
        for (int i = 0; i < chs.Length; i++)
        {
            if (!IsNumeric(chs[i])) return false;
        }

        return true;
    }


    /// <summary>  
    /// 是否 Q Q 号码  
    ///   
    /// 0.IsQQ = false  
    /// 1.IsQQ = false  
    /// 12.IsQQ = false  
    /// 123.IsQQ = false  
    /// 1234.IsQQ = false  
    /// 12345.IsQQ = true  
    /// 0123.IsQQ = false  
    /// 012345.IsQQ = false  
    /// 102345.IsQQ = true  
    /// </summary>  
    /// <param name="str"></param>  
    /// <returns></returns>  
    public static bool IsQQ(string str)
    {
        if (string.IsNullOrEmpty(str) || str.Length < 5 || str[0] == '0') return false;

        return IsNumeric(str);
    }

    /// <summary>  
    /// 是否正整数  
    /// </summary>  
    /// <param name="str"></param>  
    /// <returns></returns>  
    public static bool IsPositiveInt(string str)
    {
        if (string.IsNullOrEmpty(str) || str.Length < 1 || str[0] == '0') return false;

        return IsNumeric(str);
    }

    /// <summary>  
    /// 是否邮箱地址  
    /// </summary>  
    /// <param name="email"></param>  
    /// <returns></returns>  
    public static bool IsEmail(string email)
    {
        string check = @"[A-Za-z0-9](([_\.\-]?[a-zA-Z0-9]+)*)@([A-Za-z0-9]+)(([\.\-]?[a-zA-Z0-9]+)*)\.([A-Za-z]{2,})";
        if (!string.IsNullOrEmpty(email) && email.Length > 5 && System.Text.RegularExpressions.Regex.IsMatch(email, check))
        {
            return true;
        }
        return false;
    }

    public static bool IsNumericAndEn(string str)
    {
        string check = @"^[A-Za-z0-9]+$";
        if (!string.IsNullOrEmpty(str) && System.Text.RegularExpressions.Regex.IsMatch(str, check))
        {
            return true;
        }
        return false;
    }
    
    // Json序列化instance实例
    public static string JsonSerialize<T>(T instance)
    {
        return JsonMapper.ToJson(instance);
    }

    // Json反序列化content到对象类型T
    public static T JsonDeserialize<T>(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return default(T);
        }

        return JsonMapper.ToObject<T>(content);
    }
}
