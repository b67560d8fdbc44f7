using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace cyroRel.Utils.PropertySupport
{
    // The constructor of GenericPropertyDescriptor: it binds the descriptor to one instance and one
    // of its properties.
    public partial class GenericPropertyDescriptor
    {
        public GenericPropertyDescriptor(object instance, PropertyInfo pInfo)
            : base((pInfo ?? throw new ArgumentNullException(nameof(pInfo))).Name,
                   pInfo.GetCustomAttributes<Attribute>(true).ToArray())
        {
            _instance = instance ?? throw new ArgumentNullException(nameof(instance));
            _pInfo = pInfo;
        }
    }
}
