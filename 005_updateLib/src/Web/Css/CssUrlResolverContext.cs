/*
 * Passes an @import URL to the resolver, together with the importing sheet's resolved URL, which
 * is null at the top level.
 */
namespace update.Lib.Web.Css
{
    public class CssUrlResolverContext
    {
        public string ParentUrl { get; set; }
        public string Url { get; set; }
    }
}
