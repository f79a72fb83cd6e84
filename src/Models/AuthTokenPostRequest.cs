/*
 * Device registration body posted as JSON and stored as a SQLite row, whose auto-increment Id
 * stays out of JSON.
 */
using SQLite;
using Newtonsoft.Json;

namespace SyviTor.Models
{
    public class AuthTokenPostRequest
    {
        [PrimaryKey, AutoIncrement, JsonIgnore]
        public int Id { get; set; }
        public string mobileDeviceId { get; set; }
        public string firebaseRegistrationId { get; set; }
        public string deviceType { get; set; }
        public string UserEmailAddress { get; set; }

    }
}
