/// <summary>
/// Rewrites URI query strings. SetParameter rebuilds a URI from the part before the query, a
/// reparsed and changed query, and the original fragment. ReplaceParameters uses SetParameter to
/// mask a text in each query value and reports whether any value changed.
/// </summary>
public static class UrlExtensions
{
    public static String SetUrlParameter(this String url, String paramName, String value)
    {
        return new Uri(url).SetParameter(paramName, value).ToString();
    }

    public static Uri SetParameter(this Uri url, String paramName, String value)
    {
        var urlWithoutQuery = url.AbsoluteUriExcludingQuery();
        var qscoll = System.Web.HttpUtility.ParseQueryString(url.Query);
        qscoll[paramName] = value;
        // ? after PathAndQuery, inside Fragment, "?" doens't need to be escaped
        return new Uri(urlWithoutQuery + "?" + qscoll + url.Fragment);
    }

    public static String AbsoluteUriExcludingQuery(this Uri url)
    {
        // Drops the query and the fragment.
        return url.GetLeftPart(UriPartial.Path);
    }

    public static Boolean ReplaceParameters(this Uri url, String value, ref Uri newUri)
    {
        newUri = new Uri(url.AbsoluteUri);
        
        String replaceMask = new String('*', value.Length);
        var qscoll = System.Web.HttpUtility.ParseQueryString(url.Query);

        Boolean parameterHasValue = false;
        for (int i = 0; i < qscoll.Count; i++)
        {
            String captionParameter = qscoll.Get(i);
            // Matching ignores case under the current culture, and the mask has the same length as
            // the text, so value "foo" turns "Foo bar" into "*** bar".
            String newParameterValue = captionParameter.Replace(value, replaceMask, StringComparison.CurrentCultureIgnoreCase);
            if (captionParameter.CompareTo(newParameterValue) != 0)
            {
                newUri = newUri.SetParameter(qscoll.GetKey(i), newParameterValue);
                parameterHasValue = true;
            }
        }
        return parameterHasValue;
}
}
