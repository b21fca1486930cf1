/// <summary>
/// Converts integers to and from strings in which each decimal digit is written as its letter from
/// matchedMap, with a leading n for negative numbers. Example: 305 becomes "kab".
/// ConvertToIntData("kab") reads from the right and rebuilds 5 + 0×10 + 3×100 = 305.
/// </summary>
public class SimpleSecureValue {

    public static readonly System.Collections.Generic.Dictionary<int, string> matchedMap = new System.Collections.Generic.Dictionary<int, string>()
    {
        {0,"a"}, {1, "c"}, {2, "z"}, {3, "k"}, {4, "g"}, {5, "b"}, {6, "x"}, {7, "j"}, {8, "l"}, {9, "q"}
    };

    const string NEGATIVE_OPERATOR = "n";

    static int FindByValue(string value)
    {
        foreach (var item in matchedMap)
        {
            if(item.Value.Equals(value))
            {
                return item.Key;
            }
        }
        // A letter not in the map counts as the digit 0 but still shifts the place value.
        return 0;
    }

    public static string ConvertToAlphabetData(int starCount)
    {
        string packageStar = starCount.ToString();
        var sb = new System.Text.StringBuilder();

        bool hasNegative = false;
        int intValue = 0;

        for (int i = 0; i < packageStar.Length; i++)
        {
            string charValue = packageStar[i].ToString();

            if (charValue.Equals("-"))
            {
                hasNegative = true;
                continue;
            }

            if (!int.TryParse(charValue.ToString(), out intValue))
            {
                continue;
            }

            // Only the value 0 itself starts with a zero digit, so 0 converts to an empty string,
            // which ConvertToIntData reads back as 0.
            if (i == 0 && intValue == 0)
            {
                continue;
            }

            if (matchedMap.ContainsKey(intValue))
            {
                sb.Append(matchedMap[intValue]);
            }
        }

        if(hasNegative)
        {
            sb.Insert(0, NEGATIVE_OPERATOR);
        }

        return sb.ToString();
    }

    public static int ConvertToIntData(string data)
    {
        int ret = 0;

        int mux = 1;

        bool hasNegative = false;

        for (int i = data.Length - 1; i > -1; i--)
        {
            string value = data[i].ToString();

            // The n is recognised at any position in the string, not only at the front.
            if (value.Equals(NEGATIVE_OPERATOR))
            {
                hasNegative = true;
                continue;
            }

            ret += FindByValue(value.ToString()) * mux;
            mux = mux * 10;
        }

        return hasNegative ? -ret : ret;
    }

    public static implicit operator int(SimpleSecureValue v)
    {
        return 0;
    }


}
