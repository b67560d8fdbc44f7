/*
 * Represents a user or group for the revisioning UI, backed by a PrincipalInfo (UserDetails or
 * GroupDetails), a UserGroupDTO, or both. The principal constructors set the icon and name and can
 * also build a matching DTO. The DTO constructor and the MessageRecipientById constructor set only
 * the DTO. UserId and GroupId read the DTO first and the principal second, and RecipientById and
 * EqualsTo are built on those two IDs.
 */
using System;
using System.Diagnostics;

using cyroRel.API;
using cyroRel.API.Service;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
	[DebuggerDisplay("{Name} {RecipientById}")]
	public class UserOrGroupVisual
	{
		private const string IconPathRoot = "pack://application:,,,/cyroRel.Resources;Component/Icons/";

		public string Name { get; private set; }

		public string IconPath { get; private set; } = "";

		public PrincipalInfo PrincipalInfo { get; private set; }

		public UserGroupDTO UserGroupDTO { get; private set; }

		public bool IsUser => IsUserGroupDtoUser || PrincipalInfo is UserDetails;

		public bool IsGroup => IsUserGroupDtoGroup || PrincipalInfo is GroupDetails;

		/// <summary>
		/// Returns the DTO's Id when the DTO has type User, otherwise the UserDetails Id, otherwise
		/// null; GroupId mirrors this for groups and treats any DTO type other than User as a
		/// group.
		/// </summary>
		public int? UserId
		{
			get
			{
				if (IsUserGroupDtoUser)
				{
					return UserGroupDTO.Id;
				}

				return (PrincipalInfo as UserDetails)?.Id;
			}
		}

		public int? GroupId
		{
			get
			{
				if (IsUserGroupDtoGroup)
				{
					return UserGroupDTO.Id;
				}

				return (PrincipalInfo as GroupDetails)?.Id;
			}
		}

		private bool IsUserGroupDtoUser => IsUserGroupDTO && UserGroupDTO.Type == UserType.User;

		private bool IsUserGroupDtoGroup => IsUserGroupDTO && UserGroupDTO.Type != UserType.User;

		private bool IsUserGroupDTO => UserGroupDTO != null;

		/// <summary>
		/// The user ID takes precedence when both IDs are set; the result is null only when neither
		/// ID exists.
		/// </summary>
		public Nornenia.Unify.Common.MessageRecipientById RecipientById
		{
			get
			{
				if (UserId.HasValue)
				{
					return new Nornenia.Unify.Common.MessageRecipientById((int)UserId, Nornenia.Unify.Common.RecipientType.User);
				}

				if (GroupId.HasValue)
				{
					return new Nornenia.Unify.Common.MessageRecipientById((int)GroupId, Nornenia.Unify.Common.RecipientType.Group);
				}

				return null;
			}
		}

		/// <summary>
		/// Copies the four property values into a new instance, so the copy shares the same
		/// PrincipalInfo and UserGroupDTO objects; a null template gives null.
		/// </summary>
		public static UserOrGroupVisual Clone(UserOrGroupVisual template)
		{
			if (template == null)
			{
				return null;
			}

			return new UserOrGroupVisual(template);
		}

		private UserOrGroupVisual(UserOrGroupVisual template)
		{
			IconPath = template.IconPath;
			Name = template.Name;
			PrincipalInfo = template.PrincipalInfo;
			UserGroupDTO = template.UserGroupDTO;
		}

		public UserOrGroupVisual(UserDetails userDetails, bool includeUserGroupDTO = false) : this((PrincipalInfo)userDetails, includeUserGroupDTO)
		{
		}

		public UserOrGroupVisual(GroupDetails groupDetails, bool includeUserGroupDTO = false) : this((PrincipalInfo)groupDetails, includeUserGroupDTO)
		{
		}

		/// <summary>
		/// Used as a base for the other two constructors.
		/// </summary>
		private UserOrGroupVisual(PrincipalInfo principalInfo, bool includeUserGroupDTO = false)
		{
			PrincipalInfo = principalInfo ?? throw new ArgumentNullException(nameof(principalInfo));

			if (principalInfo is UserDetails userDetails)
			{
				if (userDetails.PrincipalSource == PrincipalSource.External)
				{
					IconPath = IconPathRoot + "User_External_16.png";
				}
				else
				{
					IconPath = IconPathRoot + "User_16.png";
				}

				Name = userDetails.DisplayName;

				if (includeUserGroupDTO)
				{
					IncludeUserGroupDTO(userDetails);
				}
			}

			if (principalInfo is GroupDetails groupDetails)
			{
				IconPath = IconPathRoot + "UserGroup_16.png";
				Name = groupDetails.DisplayName;

				if (includeUserGroupDTO)
				{
					IncludeUserGroupDTO(groupDetails);
				}
			}
		}

		/// <summary>
		/// The DTO takes its name and ID from the principal, so InitUserGroupDTO writing Name again
		/// leaves it unchanged.
		/// </summary>
		private void IncludeUserGroupDTO(UserDetails userDetails)
		{
			UserGroupDTO userGroupDTO = new UserGroupDTO
			{
				DisplayName = userDetails.DisplayName,
				Id = userDetails.Id,
				Type = GetUserGroupDTOUserType(userDetails.PrincipalType, userDetails.PrincipalSource)
			};
			InitUserGroupDTO(userGroupDTO);

			if (userDetails.PrincipalSource == PrincipalSource.External)
			{
				IconPath = IconPathRoot + "User_External_16.png";
			}
		}

		private void IncludeUserGroupDTO(GroupDetails groupDetails)
		{
			UserGroupDTO userGroupDTO = new UserGroupDTO
			{
				DisplayName = groupDetails.DisplayName,
				Id = groupDetails.Id,
				Type = GetUserGroupDTOUserType(groupDetails.PrincipalType, groupDetails.PrincipalSource)
			};
			InitUserGroupDTO(userGroupDTO);
		}

		internal UserOrGroupVisual(UserGroupDTO userGroupDTO)
		{
			InitUserGroupDTO(userGroupDTO);
		}

		/// <summary>
		/// Throws on a null DTO. When IconPath is empty, as it is when called from the DTO
		/// constructor, the icon is chosen from the DTO type.
		/// </summary>
		private void InitUserGroupDTO(UserGroupDTO userGroupDTO)
		{
			UserGroupDTO = userGroupDTO ?? throw new ArgumentNullException(nameof(userGroupDTO));

			if (string.IsNullOrEmpty(IconPath))
			{
				if (userGroupDTO.Type == UserType.User)
				{
					IconPath = IconPathRoot + "User_16.png";
				}
				else
				{
					IconPath = IconPathRoot + "UserGroup_16.png";
				}
			}

			Name = userGroupDTO.DisplayName;
		}

		/// <summary>
		/// Maps User to User, Group to Group whatever the source, and any other principal type to
		/// User.
		/// </summary>
		private UserType GetUserGroupDTOUserType(PrincipalType principalType, PrincipalSource principalSource)
		{
			switch (principalType)
			{
				case PrincipalType.User:
					return UserType.User;
				case PrincipalType.Group:
					if (principalSource == PrincipalSource.cyroRel) // Distribution Group
					{
						return UserType.Group;
					}

					return UserType.Group;
				default:
					return UserType.User;
			}
		}

		/// <summary>
		/// Builds only a DTO holding the recipient's ID and type, with no display name, so the ID
		/// properties and RecipientById give back a recipient with the same ID and type.
		/// </summary>
		public UserOrGroupVisual(Nornenia.Unify.Common.MessageRecipientById recId)
		{
			Name = "dunno...";
			IconPath = recId.Type == Nornenia.Unify.Common.RecipientType.Group ? IconPathRoot + "UserGroup_16.png" : IconPathRoot + "User_16.png";

			UserGroupDTO = new UserGroupDTO
			{
				Id = recId.Id,
				Type = recId.Type == Nornenia.Unify.Common.RecipientType.Group ? UserType.Group : UserType.User
			};
		}

		/// <summary>
		/// Two nulls are equal; a null compared with a non-null is not.
		/// </summary>
		public static bool EqualsTo(UserOrGroupVisual one, UserOrGroupVisual other)
		{
			if (one is null && other is null)
			{
				return true;
			}

			return one?.EqualsTo(other) ?? false;
		}

		/// <summary>
		/// Compares the nullable UserId and GroupId. Two rows for user 5 are equal, but user 5 and
		/// group 5 are not: one has UserId 5 and GroupId null, the other the reverse.
		/// </summary>
		public bool EqualsTo(UserOrGroupVisual other)
		{
			if (other == null)
			{
				return false;
			}
			else
			{
				return UserId == other.UserId && GroupId == other.GroupId;
			}
		}
	}
}
