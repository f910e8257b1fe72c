namespace Braletor.Goujianwu.Tools.Interfaces
{
    public interface IEndpointTemplateService
    {
        /// <summary>
        /// Returns null for an unknown alias.
        /// </summary>
        string GetEndpointTemplateByAlias(string alias);
    }
}
