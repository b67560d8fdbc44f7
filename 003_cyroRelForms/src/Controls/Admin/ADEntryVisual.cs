/*
 * Turns a directory principal, a Unify group or a bare name into one display entry with a name,
 * path, GUID and entry type. Each of the three constructors fills a different subset of
 * properties. Only the Unify group constructor builds a Users list and sets UnifyGroupId. The
 * name-only constructor leaves Guid null and ADPath unset, and the principal constructor leaves
 * Users null.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using Nornenia.Unify.Common;

#nullable enable

namespace cyroRel.Forms.Controls.Admin
{
	public class ADEntryVisual {
		private readonly Principal _principal;
		private readonly UnifyGroup _UnifyUserGroup;

		public enum SpecialisedADEntryType {
			ADGroup,	
			UnifyGroup, 
			RootGroup, 
			AllADGroup,
		}

		/// <summary>
		/// Each constructor sets this field: ADGroup for a principal, UnifyGroup for a Unify group,
		/// and the caller's value for the name-only constructor.
		/// </summary>
		public ADEntryVisual.SpecialisedADEntryType Type;

		public ADEntryVisual(Principal principal)
		{
			_principal = principal;
			Guid = principal.Guid;
			ADPath = principal.DistinguishedName;
			Name = principal.Name;
			Type = ADEntryVisual.SpecialisedADEntryType.ADGroup;
		}

		public ADEntryVisual(UnifyGroup group) 
        {
			_UnifyUserGroup = group;
			Guid = group.Guid;
			ADPath = group.LdapPath;
			UnifyGroupId = group.ID;
			Name = group.Name;
			Users = new List<ADUserVisual>();
			Type = ADEntryVisual.SpecialisedADEntryType.UnifyGroup;

			// Each group member is copied into its own ADUserVisual, so the list reflects the
			// group's users at construction time.
			foreach (var user in group.Users)
				Users.Add(new ADUserVisual(user));
        }

		public ADEntryVisual(string name, SpecialisedADEntryType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; set; }
		public string ADPath { get; set; }
		public Guid? Guid { get; }
		
		public List<ADUserVisual>? Users { get; set; }
		public int UnifyGroupId { get; set; }
	}
}
