/*
 * String fields carried by a push notification: message body, title, type, link and image URLs, a
 * return URL and a multicast ID.
 */
using System;

namespace SyviTor.Models
{
    public class NotificationData
    {
        public string MessageBody { get; set; }
        public string Url { get; set; }
        public string ImageUrl { get; set; }
        public string LargeImageUrl { get; set; }
        public string ReturnUrl { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string MulticastId { get; set; }
    }
}
