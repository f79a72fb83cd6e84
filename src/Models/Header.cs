/*
 * One navigation entry as parsed from the service, plus two computed members for display binding.
 * Most fields are raw service values, and the untyped ones keep whatever JSON shape arrives.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SyviTor.Models
{
    public class Header
    {
        public int NavItemId { get; set; }
        public int DisplayType { get; set; }
        public object Image { get; set; }
        public string Caption { get; set; }

        /// <summary>
        /// Recomputed from Caption on each read. It is not marked JsonIgnore, so it appears when a
        /// Header is serialized.
        /// </summary>
        public string CaptionUpper => Caption.ToUpper();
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
        public object CssClass { get; set; }
        public object ParentCategoryId { get; set; }
        public int AllowedChannel { get; set; }
        public string SelectedLinkIdentifier { get; set; }
        public object GTMImpression { get; set; }
        public List<object> ChildItems { get; set; }
        public object DayPartFeaturedItems { get; set; }

        /// <summary>
        /// True only when the lowercased Caption equals menu, so Menu and MENU match but Menus does
        /// not. JsonIgnore keeps it out of serialized JSON.
        /// </summary>
        [JsonIgnore]
        public bool BorderVisibility
        {
            get
            {
                if (Caption.ToLower().Equals("menu"))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
