/*
 * Keeps the injected IHttpContextAccessor in a settable property, so the current HTTP context can
 * be reached through it.
 */
using Microsoft.AspNetCore.Http;

namespace Quadanix.Library.Helpers
{
    public class BaseClass : IBaseClass
    {
        public BaseClass(IHttpContextAccessor httpContextAccessor)
        {
            HttpContextAccessor = httpContextAccessor;
        }

        public IHttpContextAccessor HttpContextAccessor { get; set; }
    }
}
