using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

/// <summary>
/// Static access to the current request; Current is null until a web app has run
/// UseStaticHttpContext at startup.
/// </summary>
public static class HttpContext
{
    /// <summary>
    /// 定义http静态上下文.
    /// </summary>
    private static IHttpContextAccessor _accessor;

    /// <summary>
    /// 当前HttpContext.
    /// </summary>
    public static Microsoft.AspNetCore.Http.HttpContext Current => _accessor?.HttpContext;

    /// <summary>
    /// 配置方法，其中调用了静态方法.
    /// </summary>
    /// <param name="accessor"></param>
    internal static void Configure(IHttpContextAccessor accessor)
    {
        // Only one accessor is kept; a later call replaces it for every caller.
        _accessor = accessor;
    }

    /// <summary>
    /// Web应用启动时调用，把注册的IHttpContextAccessor交给Configure.
    /// </summary>
    public static IApplicationBuilder UseStaticHttpContext(this IApplicationBuilder app)
    {
        Configure((IHttpContextAccessor)app.ApplicationServices.GetService(typeof(IHttpContextAccessor)));
        return app;
    }
}
