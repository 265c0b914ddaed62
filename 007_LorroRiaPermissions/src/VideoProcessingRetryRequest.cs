/*
 * ServiceStack request DTO bound at /video/retry, carrying a single integer Id.
 */
using ServiceStack.ServiceHost;

namespace LorroRiaPermissions
{
    [Route("/video/retry")]
    public class VideoProcessingRetryRequest
    {
        public int Id { get; set; }
    }
}
