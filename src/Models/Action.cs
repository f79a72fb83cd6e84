/*
 * Navigation action data: an integer action type plus a value holding action and controller names.
 */
using System;

namespace SyviTor.Models
{
    public class ActionValue
    {
        public string ActionName { get; set; }
        public object ControllerName { get; set; }
    }

    public class Action
    {
        public int ActionType { get; set; }
        public ActionValue ActionValue { get; set; }
    }
}
