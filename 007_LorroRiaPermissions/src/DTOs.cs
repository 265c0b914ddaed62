/*
 * Plain data classes: two ServiceStack request DTOs bound to signup validation routes, and one
 * carrying only an integer id.
 */
using ServiceStack.ServiceHost;


namespace LorroRiaPermissions
{
    public class CustomMetaDataDTO
    {
        public int Id { get; set; }
    }

    /// <summary>
    /// The path has no placeholders, so Email must come from the query string or request body.
    /// </summary>
    [Route("/signup/email")]
    public class EmailValidationRequest 
    {
        public string Email { get; set; }
    }

    

    [Route("/signup/user")]
    public class UserNameValidationRequest 
    {
        public string Username { get; set; }
    }
}
