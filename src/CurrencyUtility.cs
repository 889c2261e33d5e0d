/// <summary>
/// Formats integer amounts for display: shortened forms with a w, k or m suffix, grouped digits,
/// and swaps between '.' and ',' for some languages on the IsSytaLiaPlatform platform. It also
/// looks up the icon for a money type and builds a localized fee line. CutDownNum chooses the short
/// form from the current language, and the separator methods adjust text that has already been
/// formatted.
/// </summary>
public class CurrencyUtility
{
    private const string TEN_THOUSAND_FORMAT = "{0}w";
    private const string THOUSAND_FORMAT = "{0}k";
    private const string MILLION_FORMAT = "{0}m";
    private const string CURRENCY_FORMAT = "{0:N0}";
private const int LONG_NUM = 10000;
	private const int LONG_EN_NUM=1000;
    public CurrencyUtility()
    { 
    }

    //以万做单位
    public static string CutDownNumByW(int val)
    {
        // The division is done in float, so 25000 gives "2.5w" and 12345 gives "1.2345w". The
        // decimal mark follows the current culture.
        return string.Format(TEN_THOUSAND_FORMAT, 1f * val / 10000f * 1f);
    }
    public static string CutDownNumByK(int val)
    {
        return string.Format(THOUSAND_FORMAT, 1f * val / 1000f * 1f);

    }

    public static string CutDownNumByM(int val)
    {
        return string.Format(MILLION_FORMAT, 1f * val / 1000f * 1f/ 1000f * 1f);
    }

    public static string GetCommaNum(int val)
    {
        // N0 inserts the current culture's group separator and shows no decimals. For example,
        // 1234567 becomes "1,234,567" under a comma-grouping culture, and the replacements below
        // then give "1.234.567" for pt and es, or "1 234 567" for fr.
        string result = string.Format(CURRENCY_FORMAT, val);
        string language = LanguageManager.GetInstance().GetLanguage();
        if (GamePlatform.GetInstance().IsSytaLiaPlatform())
        {

            if (language == "pt" || language == "es")
            {
                result = result.Replace(',', '.');
            }
            if (language == "fr")
            {
                result = result.Replace(',', ' ');
            }
        }
        return result;
    }

    public static string GetCommaNum(string val)
    {
        string language = LanguageManager.GetInstance().GetLanguage();
        // Unlike the int overload, this turns every '.' into ',' on that platform for any language
        // except r2_en.
        if (GamePlatform.GetInstance().IsSytaLiaPlatform() && language != "r2_en")
        {
            val = val.Replace('.', ',');
        }
        return val;
    }

    //欧洲语言(巴西葡萄牙语)数字千位分隔符：. 小数点的符号：,
    public static string GetPointNum(string val)
    {
        string language = LanguageManager.GetInstance().GetLanguage();
        if (GamePlatform.GetInstance().IsSytaLiaPlatform())
        {

            // For these three languages the decimal point becomes a comma, so "1.5k" becomes
            // "1,5k".
            if (language == "pt" || language == "es" || language == "fr")
            {
                val = val.Replace('.', ',');
            }
        }
        return val;
    }

    public static string CutDownNum(int val)
    {
        // Chinese text is shortened from ten thousand: 9999 stays "9999" and 10000 becomes "1w".
        // Other languages check for millions first, so 1500000 gives "1.5m", 1500 gives "1.5k" and
        // 999 stays as it is. Negative values are never shortened.
        if (LanguageManager.GetInstance().IsChineseLanguage())
        {
            if (val >= LONG_NUM)
                return CutDownNumByW(val);
            else
                return val.ToString();
        }
        else
        {
            if (val >= 1000000)
            {
                return CutDownNumByM(val);

            }

            if (val >= LONG_EN_NUM)
            {
                return CutDownNumByK(val);

            }
            return val.ToString();
        }
    }

    public static string GetIcon(MoneyType type)
    {
        // Any money type other than the three cases returns an empty string. Diamond maps to the
        // Money knapsack icon.
        string result = string.Empty;
        switch (type)
        {
            case MoneyType.Coin:
                result = KnapsackManager.GetInstance().GetIcon(KnapsackType.Coin);
                break;
            case MoneyType.Diamond :
                result = KnapsackManager.GetInstance().GetIcon(KnapsackType.Money);
                break;
            case MoneyType.FriendshipPoint:
                result = MoneyTypeHelper.GetCurrencyIconName(type);
                break;
        }
        return result;
    }

    public static string GetFeeText(int coin, int goods)
    {
        string feeText = LanguageManager.GetInstance().GetDialogText("coinBuy");
        feeText = string.Format(feeText, coin);
        string goodsText = LanguageManager.GetInstance().GetDialogText("goodsBuy");
        goodsText = string.Format(goodsText, goods);
        // Both texts are formatted first. The result is the coin text alone, the goods text alone,
        // or the goods text, then the localized "and", then the coin text. When neither amount is
        // positive the method returns null, so callers must check for it.
        if (coin > 0 && goods <= 0)
        {
            return feeText;
        }

        if (goods > 0 && coin <= 0)
        {
            return goodsText;
        }

        if (goods > 0 && coin > 0)
        {
            return goodsText + LanguageManager.GetInstance().GetDialogText("and") + feeText;
        }
        return null;
    }

}
