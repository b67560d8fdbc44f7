/*
 * Plain data holders for a command entry: a shared header, image and enabled flag, with variants
 * whose Execute and CanExecute delegates take no argument or one object argument.
 */
using System;

namespace cyroRel.API.Plugins
{
    public class CommandActionItemBase
    {
        public string Header { get; set; }
        public string ImageSource { get; set; }
        public bool IsEnabled { get; set; }
    }
    public class CommandActionItem : CommandActionItemBase
    {
        public Action Execute { get; set; }
        public Func<bool> CanExecute { get; set; }
    }
    public class CommandActionItemWithArguments:CommandActionItemBase
    {
        public Action<object> Execute { get; set; }
        public Func<object,bool> CanExecute { get; set; }
    }
}
