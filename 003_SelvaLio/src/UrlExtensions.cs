/*
 * Masks term matches inside URL query values. ReplaceParameters parses the query, runs
 * ReplaceTermInValue on each value and writes any masked value back into a rebuilt Uri through
 * SetParameter. ReplaceTermInValue finds non-overlapping, case-insensitive matches, and the term's
 * leading and trailing '*' choose the boundary rule. With no stars both sides need a word
 * boundary, a leading star needs one only on the right, a trailing star only on the left, and both
 * stars need none. Matched characters are overwritten one for one, so the text keeps its length.
 */
using System;
using System.Collections.Specialized;
using System.Web;

public static class UrlExtensions
{
    // Символы-границы слова для Unicode и спецсимволов
    private const string BoundarySymbols = "!#$%()*+,-./:;<>?@[\\]^_'{|}~‹›?¦\" =&";

    private static bool IsBoundaryChar(char ch)
    {
        return BoundarySymbols.IndexOf(ch) >= 0;
    }

    /// <summary>
    /// A space in the term matches '+', '-' or a space in the text, so the term 'bad word' matches
    /// 'bad+word'. It does not work the other way: a '+' in the term matches only '+'.
    /// </summary>
    private static bool MatchTermChar(char textChar, char termChar)
    {
        // '+', '-', ' ' в тексте считаются пробелами при сопоставлении с любым пробелом в термине
        if (termChar == ' ' && (textChar == '+' || textChar == '-' || textChar == ' '))
            return true;
        // Обычное сравнение с игнорированием регистра (включая спецсимволы)
        return char.ToUpperInvariant(textChar) == char.ToUpperInvariant(termChar);
    }

    /// <summary>
    /// Returns the first index i in [startIndex, endIndex - termLen] at which the whole term
    /// matches, or -1. endIndex is exclusive, so with a text length of 10 and a 3-character term
    /// the last start tried is 7.
    /// </summary>
    private static int FindTermMatch(char[] text, int startIndex, int endIndex, string cleanTerm)
    {
        int termLen = cleanTerm.Length;
        if (termLen == 0 || (endIndex - startIndex) < termLen)
            return -1;

        for (int i = startIndex; i <= endIndex - termLen; i++)
        {
            bool match = true;
            for (int j = 0; j < termLen; j++)
            {
                if (!MatchTermChar(text[i + j], cleanTerm[j]))
                {
                    match = false;
                    break;
                }
            }
            if (match)
                return i;
        }
        return -1;
    }


    /// <summary>
    /// Returns false, leaving result equal to text, when text or term is empty, when the term is
    /// only stars, or when nothing gets masked. Stars inside the term are removed as well, so 'a*b'
    /// searches for 'ab' and needs boundaries on both sides.
    /// </summary>
    public static bool ReplaceTermInValue(string text, string term, out string result, char chReplace = '*')
    {
        result = text;
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(term))
            return false;

        // Определяем звездочки и чистый термин
        bool starStart = term[0] == '*';
        bool starEnd = term[term.Length - 1] == '*';
        string cleanTerm = term.Replace("*", "");
        if (string.IsNullOrEmpty(cleanTerm))
            return false;

        char[] resultChars = text.ToCharArray();
        int len = resultChars.Length;
        int termLen = cleanTerm.Length;
        bool anyReplaced = false;

        int startSearch = 0;
        // startSearch moves past every match, replaced or not, so matches never overlap. With term
        // '*aa*', 'aaaa' becomes '****', while 'aaa' becomes '**a'.
        while (startSearch <= len)
        {
            int matchStart = FindTermMatch(resultChars, startSearch, len, cleanTerm);
            if (matchStart == -1)
                break;

            int matchEnd = matchStart + termLen; // exclusive

            bool shouldReplace = false;

            if (starStart && starEnd)
            {
                // Любая часть текста, без границ
                shouldReplace = true;
            }
            else if (!starStart && !starEnd)
            {
                // Точное совпадение - проверяем границы слов
                bool leftBoundary = (matchStart == 0 || IsBoundaryChar(resultChars[matchStart - 1]));
                bool rightBoundary = (matchEnd == len || IsBoundaryChar(resultChars[matchEnd]));
                if (leftBoundary && rightBoundary)
                    shouldReplace = true;
            }
            else if (starStart && !starEnd)
            {
                // Окончание: проверяем только правую границу
                bool rightBoundary = (matchEnd == len || IsBoundaryChar(resultChars[matchEnd]));
                // '*cat' masks 'bobcat' to 'bob***' because the match ends the text, but does not
                // mask 'cats'.
                if (rightBoundary)
                    shouldReplace = true;
            }
            else if (!starStart && starEnd)
            {
                // Начало: проверяем только левую границу
                bool leftBoundary = (matchStart == 0 || IsBoundaryChar(resultChars[matchStart - 1]));
                // 'cat*' masks 'cats' to '***s' but does not mask 'bobcat'.
                if (leftBoundary)
                    shouldReplace = true;
            }

            if (shouldReplace)
            {
                for (int k = matchStart; k < matchEnd; k++)
                    resultChars[k] = chReplace;
                anyReplaced = true;
            }

            startSearch = matchEnd;
        }

        // A new string is built only when something changed; otherwise result keeps the original
        // reference.
        if (anyReplaced)
            result = new string(resultChars);

        return anyReplaced;
    }
    /// <summary>
    /// new Uri throws on a relative or malformed string; the updated Uri is returned in its string
    /// form.
    /// </summary>
    public static string SetUrlParameter(this string url,string paramName,string value)
    {
        return new Uri(url).SetParameter(paramName, value).ToString();
    }

    /// <summary>
    /// Rebuilds the URL from the left part, the re-encoded query and the original fragment. An
    /// existing name gets its value replaced, a new name is appended, and all values of a repeated
    /// name collapse into the single new one. HttpUtility re-encodes the whole query, so untouched
    /// parameters may come out encoded differently from the input.
    /// </summary>
    public static Uri SetParameter(this Uri url, string paramName, string value)
    {
        NameValueCollection qscoll = HttpUtility.ParseQueryString(url.Query);
        qscoll[paramName] = value;

        return new Uri(url.AbsoluteUriExcludingQuery() + "?" + qscoll.ToString() + url.Fragment);
    }

    public static string AbsoluteUriExcludingQuery(this Uri url)
    {
        // GetLeftPart(UriPartial.Path) keeps scheme, user info, host, port and path, and drops the
        // query and fragment.
        return url.GetLeftPart(UriPartial.Path);
    }

    /// <summary>
    /// value is the term pattern handed to ReplaceTermInValue. newUri is always overwritten, with
    /// an unchanged copy when nothing matches, and the method returns true if any parameter was
    /// masked. Values are decoded before matching, so the term is compared against decoded text.
    /// </summary>
    public static bool ReplaceParameters(this Uri url, string value, ref Uri newUri)
    {
        bool anyReplaced = false;
        newUri = new Uri(url.AbsoluteUri);
        // Query-strings directly
        NameValueCollection qscoll = HttpUtility.ParseQueryString(url.Query);
        for (int i = 0; i < qscoll.Count; i++)
        {
            // Get(i) joins the values of a repeated key with commas, so a repeated key is matched
            // and written back as one combined value.
            string paramValue = qscoll.Get(i);//что в адресе

            if (paramValue!=null)
            {
                if (ReplaceTermInValue(paramValue, value, out string strResult,'*'))
                {
                    // Each masked value is applied to the latest newUri, so several masked
                    // parameters accumulate in one Uri.
                    newUri = SetParameter(newUri, qscoll.GetKey(i), strResult);
                    anyReplaced = true;
                }
            }
        }


        return anyReplaced;
        }

}
