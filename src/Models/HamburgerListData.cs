/*
 * A caption paired with its navigation action, a trimmed navigation item.
 */
using System;

namespace SyviTor.Models
{
    public class HamburgerListData
    {
        public string Caption { get; set; }
        public Action Action { get; set; }
    }
}
