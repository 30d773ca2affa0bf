/*
 * Contract for types exposing a settable ASP.NET Core HTTP context accessor.
 */
using Microsoft.AspNetCore.Http;

namespace Quadanix.Library.Helpers
{
    public interface IBaseClass
    {
        IHttpContextAccessor HttpContextAccessor { get; set; }
    }
}
