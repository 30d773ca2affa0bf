namespace Quadanix.Library.ViewModels.Common
{
    /// <summary>
    /// Wraps one result object as a response's Data.
    /// </summary>
    public class ServiceViewModel<T>
    {
        public ServiceViewModel(T data)
        {
            Data = data;
        }

        public T Data { get; set; }
    }
}
