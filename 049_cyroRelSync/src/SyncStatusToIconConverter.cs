/*
 * Maps a SyncStatus to a pack URI of a PNG in the resources assembly by member name, e.g. a status
 * named X gives StatusIcon_X.png; a value with no defined name yields StatusIcon_.png.
 */
using Nornenia.Unify.Common;
using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Sync;

[ValueConversion(typeof(SyncStatus), typeof(string))]
public class SyncStatusToIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => $@"pack://application:,,,/cyroRel.Resources;Component/Icons/StatusIcon_{Enum.GetName(typeof(SyncStatus), value)}.png";

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
