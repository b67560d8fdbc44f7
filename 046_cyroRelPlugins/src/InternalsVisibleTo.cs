// The plug-ins' WPF layer cyroRel.Plugins.WPF calls internal members of this assembly: the ConvertToPluginConfig of
// the AttributeFlow/Banner/JobQueue configs (their WPF config windows and view models) and the ImageUtils(provider,
// meForTest) constructor (ImageUtilsWPF derives from ImageUtils). This grants access only; cyroRel.Plugins does not
// depend on cyroRel.Plugins.WPF.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("cyroRel.Plugins.WPF")]
