// cyroRel.Forms (003) Services/ContextMenuManager/ContextMenuManager.cs derives from ContextMenuManagerBase and
// uses its internal members (_log, _swLog, controlIdentifierToContextMenuItemMap, CreateCommand).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("cyroRel.Forms")]
