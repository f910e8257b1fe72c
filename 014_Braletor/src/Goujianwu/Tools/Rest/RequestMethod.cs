namespace Braletor.Goujianwu.Tools.Rest
{
    /// <summary>
    /// HTTP method names for <see cref="RequestDataAttribute"/>; the attribute also takes the names
    /// written out, such as "GET".
    /// </summary>
    public static class RequestMethod
    {
        public const string Get = "GET";
        public const string Delete = "DELETE";
        public const string HttpGet = Get;
        public const string HttpPost = "POST";
        public const string HttpDelete = Delete;
    }
}
