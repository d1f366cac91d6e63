// 主城节日装饰主题（服务器下发的主题号）
public enum CityTheme
{
    E_NONE = 0,
    E_XMES,                     //圣诞
    E_INTERNATIONAL_NEW_YEAR,   //元旦
    E_CHINA_NEW_YEAR,           //春节
    E_SAINT_VALENTINE_DAY,      //情人节
}
