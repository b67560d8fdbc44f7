/*
 * Turns a user or group value into a BitmapImage of its avatar for WPF bindings. ToImageUri
 * chooses user or group from the value's runtime type, or from the converter parameter for a plain
 * int. FindIcon then calls FindUserIcon, which builds a URL under the shared static
 * CurrentCoreUrl, or FindGroupIcon, which returns the default group icon. A missing core URL, a
 * bad URI or a failed image load falls back to the default avatar from UserOrGroupVisual. An
 * unrecognised value gives DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using cyroRel.API;
using cyroRel.API.Service;
using cyroRel.Common.WPF.Visuals;
using Nornenia.API;
using Nornenia.Unify.Common;
using Serilog;
using PrincipalInfo = Nornenia.API.PrincipalInfo;
using UserDetails = Nornenia.API.UserDetails;
using GroupDetails = Nornenia.API.GroupDetails;
using PrincipalType = Nornenia.API.PrincipalType;
using PrincipalSource = Nornenia.API.PrincipalSource;

namespace cyroRel.Common.WPF.Converters
{
	public class UserToImageConverter: IValueConverter
	{
		/// <summary>
		/// Static, so it is shared by every instance; while it is null or empty, every user
		/// resolves to the default avatar.
		/// </summary>
		public static string CurrentCoreUrl { get; set; }
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A ConverterParameter equal to "group" makes an int value be read as a group id
			// instead of a user id.
			return Convert(CurrentCoreUrl, value, Equals(parameter, "group"));
		}

		internal static object Convert(string coreUrl, object value, bool isGroupId = false)
		{
			var (path, isExternal) = ToImageUri(coreUrl, value, isGroupId);
			if (path != null)
			{
				try
				{
					var finalImage = new BitmapImage();
					finalImage.BeginInit();
					finalImage.UriSource = path;
					finalImage.CacheOption = BitmapCacheOption.None;
					finalImage.EndInit();
					return finalImage;
				}
				catch (System.Runtime.InteropServices.COMException exc) when 
					(exc.HResult == unchecked((int)0x80070078))
				{
					_log.Error(exc, "Failed to download image from: {UriSource} [This function is not supported on this system]", path);
				}
				catch (Exception exc)
				{
					_log.Error(exc, "Failed to download image from: {UriSource}", path);
				}
				
				// Any load failure gives the default user avatar (isGroup stays false), chosen as
				// external or internal from the flag ToImageUri returned.
				return DefaultAvatar(isExternal: isExternal);
			}
			else
			{
				// UnsetValue makes the WPF binding use its FallbackValue, or the property default,
				// instead of an image.
				return DependencyProperty.UnsetValue;
			}
		}

		internal static (Uri path, bool isExternal) ToImageUri(string coreUrl, object value, bool isGroupId = false)
		{
			switch (value)
			{
				case UserDetails userDetails:
					return FindIcon(coreUrl, userId: userDetails.Id, name: userDetails.DisplayName, isExternal: userDetails.PrincipalSource == PrincipalSource.External);
				case GroupDetails groupDetails:
					return FindIcon(coreUrl, groupId: groupDetails.Id, name: groupDetails.DisplayName);
				case PrincipalInfo princ:
				{
					// Principal types other than User and Group leave the switch and end in the
					// error log with (null, false).
					switch (princ.PrincipalType)
					{
						case PrincipalType.User:
							return FindIcon(coreUrl, userId: princ.Id, name: princ.DisplayName, isExternal: princ.PrincipalSource == PrincipalSource.External);
						case PrincipalType.Group:
							return FindIcon(coreUrl, groupId: princ.Id, name: princ.DisplayName);
					}
					break;
				}
				case UserGroupDTO plain:
				{
					switch (plain.Type)
					{
						case API.Service.UserType.User:
							return FindIcon(coreUrl, userId: plain.Id, name: plain.DisplayName);
						// Supersymbolic, Admin and Anonymous are routed like groups and get the
						// group icon; users from this DTO are never marked external.
						case API.Service.UserType.Supersymbolic:
						case API.Service.UserType.Admin:
						case API.Service.UserType.Anonymous:
							return FindIcon(coreUrl, groupId: plain.Id, name: plain.DisplayName);
						case API.Service.UserType.Group:
							return FindIcon(coreUrl, groupId: plain.Id, name: plain.DisplayName);
					}

					break;
				}
				case UnifyUser unifyUser:
					return FindIcon(coreUrl, userId: unifyUser.ID, name: unifyUser.DisplayName, isExternal: unifyUser.Type == Nornenia.Unify.Common.UserType.External);
				case UnifyGroup unifyGroup:
					return FindIcon(coreUrl, groupId: unifyGroup.ID, name: unifyGroup.DisplayName);
				case int intValue:
				{
					if (isGroupId)
					{
						return FindIcon(coreUrl, groupId: intValue);
					}
					return FindIcon(coreUrl, userId: intValue);
				}
			}

			// value?.GetType() keeps the log call working when value is null.
			_log.Error("Unable to get image path for object {Type}: {Value}", value?.GetType(), value);

			return (null, false);
		}

		/// <summary>
		/// If both ids are given, the group result wins because it is assigned second; with
		/// neither, url stays null and Convert returns UnsetValue.
		/// </summary>
		private static (Uri path, bool isExternal) FindIcon(string coreUrl, int? userId = null, int? groupId = null,
			string name = null, bool isExternal = false)
		{
			Uri url = null;
			if (userId != null)
			{
				url = FindUserIcon(coreUrl, userId.Value, name, isExternal);
			}
			if (groupId != null)
			{
				url = FindGroupIcon(groupId.Value, name);
			}

			return (url, isExternal);
		}

		private static Uri FindUserIcon(string coreUrl, int id, string name, bool isExternal)
		{
			Uri url;
			// Without a core URL no server path can be built, so the default avatar is used and
			// the error is logged.
			if (string.IsNullOrEmpty(coreUrl))
			{
				var message =
					$"Cannot retrieve user avatar for userId #{id}: cyroRel.Common.WPF.Converter.{nameof(UserToImageConverter)}.{nameof(CurrentCoreUrl)} is not set!";
				_log.Error(message);
				url = DefaultAvatar(isExternal: isExternal);
			}
			else
			{
				string path;
				// Id 0 maps to the server's shared default image; otherwise with coreUrl C and id
				// 42 the path is C/UserDefault/42.png.
				if (id == 0)
				{
					path = $"{coreUrl}/User/default.png";
				}
				else
				{
					path = $"{coreUrl}/UserDefault/{id}.png";
				}

				try
				{
					// A path that is not absolute or not well formed makes the Uri constructor
					// throw; the catch turns that into the default avatar.
					url = new Uri(path, UriKind.Absolute);
				}
				catch (Exception exc)
				{
					var message =
						$"Cannot retrieve user avatar for userId #{id}: Invalid URI {path}";
					_log.Error(message, exc);
					url = DefaultAvatar(isExternal: isExternal);
				}
			}
			_log.Debug("Fetched avatar for user {Id} '{Name}': {UriSource}", id, name, url);

			return url;
		}

		private static Uri FindGroupIcon(int id, string name)
		{
			var url = DefaultAvatar(isGroup: true);
			_log.Debug("Fetched avatar for group {Id} '{Name}': {UriSource}", id, name, url);
			return url;
		}

		/// <summary>
		/// Both flags select which built-in icon path UserOrGroupVisual returns, e.g. isGroup true
		/// for every group.
		/// </summary>
		private static Uri DefaultAvatar(bool isGroup = false, bool isExternal = false)
		{
			return new Uri(UserOrGroupVisual.ToIconPath(isGroup, isExternal), UriKind.Absolute);
		}

		/// <summary>
		/// One-way converter: converting back always yields null.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) { return null; }
		private static readonly ILogger _log = Log.ForContext<UserToImageConverter>();
	}
}
