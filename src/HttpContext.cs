using Microsoft.AspNetCore.Http;

/// <summary>
/// Static access to the current request; Configure must run before Current is read, or Current
/// dereferences a null accessor.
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
    public static Microsoft.AspNetCore.Http.HttpContext Current => _accessor.HttpContext;

    /// <summary>
    /// 配置方法，其中调用了静态方法.
    /// </summary>
    /// <param name="accessor"></param>
    internal static void Configure(IHttpContextAccessor accessor)
    {
        // Only one accessor is kept; a later call replaces it for every caller.
        _accessor = accessor;
    }
}
