using System.Runtime.CompilerServices;

// cyroRel.Forms (003) Services/ContextMenuManager/ContextMenuManager.cs derives from ContextMenuManagerBase and
// uses its internal members (_log, _swLog, controlIdentifierToContextMenuItemMap, CreateCommand).
[assembly: InternalsVisibleTo("cyroRel.Forms")]
