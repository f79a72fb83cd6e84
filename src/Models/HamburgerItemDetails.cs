/*
 * Deserialization targets for a navigation reply: lists of header and footer Header items and a
 * list of sign-in navigation items. UserAccountSignInNavigation repeats Header's fields but types
 * CssClass as string and SelectedLinkIdentifier as object. It also lacks Header's two computed
 * display members.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SyviTor.Models
{
    public class UserAccountSignInNavigation
    {
        public int NavItemId { get; set; }
        public int DisplayType { get; set; }
        public object Image { get; set; }
        public string Caption { get; set; }
        public Action Action { get; set; }
        public int ItemType { get; set; }
        public object FeaturedItemRefId { get; set; }
        public object FeatureItem { get; set; }
        public string Culture { get; set; }
        public int UserDisplayType { get; set; }
        public object EffectiveStartDate { get; set; }
        public object EffectiveEndDate { get; set; }
        public int DisplayOrder { get; set; }
        public object RestaurantId { get; set; }
        public string CssClass { get; set; }
        public object ParentCategoryId { get; set; }
        public int AllowedChannel { get; set; }
        public object SelectedLinkIdentifier { get; set; }
        public object GTMImpression { get; set; }
        public List<object> ChildItems { get; set; }
        public object DayPartFeaturedItems { get; set; }
    }
    public class HamburgerItemDetails
    {
        public List<Header> Headers { get; set; }
        public List<Header> Footers { get; set; }
        public List<UserAccountSignInNavigation> UserAccountSignInNavigations { get; set; }

        /// <summary>
        /// Parses with Newtonsoft defaults: property names match case-insensitively, and keys
        /// absent from the JSON leave lists null and numbers zero. Untyped object fields hold
        /// JToken values for nested objects and arrays.
        /// </summary>
        public static HamburgerItemDetails FromJson(string json) => JsonConvert.DeserializeObject<HamburgerItemDetails>(json);
    }
}
