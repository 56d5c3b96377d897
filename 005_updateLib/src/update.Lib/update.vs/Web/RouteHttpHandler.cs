/*
 * A route handler that passes every matched request to one shared IHttpHandler instance, with an
 * optional URL authorization check first. The virtual path must begin with "~/". If it contains
 * route placeholders, it is filled from the current route values through a lazily built Route
 * before the check. Requests that fail authorization get a shared handler that answers 401, and
 * the rest have their RouteData placed in HttpContext.Items.
 */
using System;
using System.Security.Principal;
using System.Web;
using System.Web.Routing;
using System.Web.Security;
using update.Lib.Contracts.Annotations;
using update.Lib.Extensions;

namespace update.Lib.Web
{
    public class RouteHttpHandler<T> : IRouteHandler where T : class, IHttpHandler, new()
{
    private static readonly IHttpHandler _unauthorizedHttpHandler = new UnauthorizedHttpHandler();
    /// <summary>
    /// The same instance is returned for every request, so T is shared across requests.
    /// </summary>
    private readonly T _httpHandler;
    private readonly bool _useRouteVirtualPath;
    private Route _routeVirtualPath;

    [Obsolete("Use overloads with 'virtualPath' instead.")]
    public RouteHttpHandler() : this(new T())
    {
    }

    [Obsolete("Use overloads with 'virtualPath' instead.")]
    public RouteHttpHandler([NotNull] T handler) : this(handler, null)
    {
    }

    public RouteHttpHandler(string virtualPath) : this(new T(), virtualPath)
    {
    }

    public RouteHttpHandler([NotNull] T handler, [CanBeNull] string virtualPath)
    {
        if (handler == null)
        {
            throw new ArgumentNullException("handler");
        }

        _httpHandler = handler;
        if (!string.IsNullOrEmpty(virtualPath) && !virtualPath.StartsWith("~/", StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException("Invalid virtual path! The virtual path has to start with '~/'", "virtualPath");
        }

        VirtualPath = virtualPath;
        // A '{' marks the path as a route template, such as "~/orders/{id}", that needs
        // substitution on each request.
        _useRouteVirtualPath = virtualPath != null && virtualPath.IndexOf('{') >= 0;
        CheckAccessToPath = true;
    }

    public string VirtualPath { get; private set; }

    public bool CheckAccessToPath { get; set; }

    private Route RouteVirtualPath
    {
        get
        {
            if (_routeVirtualPath == null)
            {
                // The "~/" prefix is dropped because Route URL patterns cannot start with '~' or
                // '/'.
                _routeVirtualPath = new Route(VirtualPath.Substring(2), this);
            }
            return _routeVirtualPath;
        }
    }

    public IHttpHandler GetHttpHandler(RequestContext requestContext)
    {
        // Check Authorization
        if (CheckAccessToPath && VirtualPath != null)
        {
            var path = GetSubstitutedVirtualPath(requestContext);
            // Only the part before '?' is checked, so "~/orders/5?x=1" is checked as "~/orders/5".
            var index = path.IndexOf('?');
            if (index >= 0)
            {
                path = path.Substring(0, index);
            }

            if (!CheckUrlAccess(path, requestContext))
            {
                return _unauthorizedHttpHandler;
            }
        }

        // This lets the handler read the route values from HttpContext.Items under "RouteData".
        requestContext.HttpContext.Items["RouteData"] = requestContext.RouteData;

        return _httpHandler;
    }

    private static bool CheckUrlAccess(string virtualPath, RequestContext requestContext)
    {
        // Without a user, the check runs for an unauthenticated principal with an empty name and
        // no roles.
        var user = requestContext.HttpContext.User ?? new GenericPrincipal(new GenericIdentity(string.Empty,string.Empty), new string[0]);
        return UrlAuthorizationModule.CheckUrlAccessForPrincipal(virtualPath, user, requestContext.HttpContext.Request.HttpMethod);
    }

    public string GetSubstitutedVirtualPath(RequestContext requestContext)
    {
        if (requestContext == null)
        {
            throw new ArgumentNullException("requestContext");
        }

        if (!_useRouteVirtualPath)
        {
            return VirtualPath;
        }

        // With id = 5 in the route values, "~/orders/{id}" becomes "~/orders/5". If the values do
        // not fit the route, the raw template is returned.
        var path = RouteVirtualPath.GetVirtualPath(requestContext, requestContext.RouteData.Values);
        if (path == null)
        {
            return VirtualPath;
        }

        return "~/" + path.VirtualPath;
    }

    private class UnauthorizedHttpHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.StatusCode = 401;
            context.Response.SetStatusDescription("Unauthorized");
        }

        public bool IsReusable
        {
            // The handler keeps no state, so the single static instance serves every unauthorized
            // request.
            get { return true; }
        }
    }
}
}
