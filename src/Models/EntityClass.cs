/*
 * A tree node for a selectable item: title, selected and deselected icon names, selection flag,
 * children of the same type and a System.Action click callback that takes the node.
 */
using System;
using System.Collections.Generic;

namespace SyviTor.Models
{
    /// <summary>
    /// Entity Data class
    /// </summary>
    public class EntityClass
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string SelectedStateIcon { get; set; }
        public string DeselectedStateIcon { get; set; }
        public bool IsSelected { get; set; }
        public List<EntityClass> ChildItems { get; set; }
        public Action<EntityClass> OnClickListener { get; set; }
    }
}
