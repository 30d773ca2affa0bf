/*
 * Flattens ASP.NET Core model-state validation errors into an ErrorResponse, with one field and
 * message pair per error.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Quadanix.Library.ViewModels.Common
{
    public static class ErrorHandler
    {
        public static ErrorResponse GetModelStateErrors(ModelStateDictionary modelStateDictionary)
        {
            var errorResponse = new ErrorResponse(); ;
            // Each entry's key becomes the field name. A field with two errors, for example Email
            // with two messages, yields two entries that share the same field.
            foreach (var modelState in modelStateDictionary)
            {
                modelState.Value.Errors.Select(a => a.ErrorMessage).ToList().ForEach(x =>
                {
                    errorResponse.errors.Add(new ErrorMessage
                    {
                        field = modelState.Key,
                        message = x,
                    });
                });
            }
            // An empty model state gives a response with an empty errors list, never null.
            return errorResponse;
        }
    }
}
