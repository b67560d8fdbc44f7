/*
 * Converts in both directions between the shell's ElementRootType and the HierarchySiteType of
 * Nornenia.Unify.Common. GlobalSite, MailBox, MySite, SharedSite and RecycleBin map one to one, so
 * these five survive a round trip unchanged. Every other value falls to a fallback on each side.
 */
namespace cyroRel.Shell
{
	public static class Extensions
	{
		public static Nornenia.Unify.Common.HierarchySiteType ToHierarchySiteType(this ElementRootType elementRootType)
		{
			switch (elementRootType)
			{
				case ElementRootType.GlobalSite:
					return Nornenia.Unify.Common.HierarchySiteType.GlobalSites;
				case ElementRootType.MailBox:
					return Nornenia.Unify.Common.HierarchySiteType.MailBox;
				case ElementRootType.MySite:
					return Nornenia.Unify.Common.HierarchySiteType.MySites;
				case ElementRootType.SharedSite:
					return Nornenia.Unify.Common.HierarchySiteType.SharedSites;
				case ElementRootType.RecycleBin:
					return Nornenia.Unify.Common.HierarchySiteType.RecycleBin;
				// Any value outside the five roots, NonRoot included, becomes NotSet.
				default:
					return Nornenia.Unify.Common.HierarchySiteType.NotSet;
			}
		}

		public static ElementRootType ToElementRootType(this Nornenia.Unify.Common.HierarchySiteType hierarchySiteType)
		{
			switch (hierarchySiteType)
			{
				case Nornenia.Unify.Common.HierarchySiteType.GlobalSites:
					return ElementRootType.GlobalSite;
				case Nornenia.Unify.Common.HierarchySiteType.MailBox:
					return ElementRootType.MailBox;
				case Nornenia.Unify.Common.HierarchySiteType.MySites:
					return ElementRootType.MySite;
				case Nornenia.Unify.Common.HierarchySiteType.SharedSites:
					return ElementRootType.SharedSite;
				case Nornenia.Unify.Common.HierarchySiteType.RecycleBin:
					return ElementRootType.RecycleBin;
				// NotSet and any other unlisted value become NonRoot, so NonRoot goes to NotSet
				// and back to NonRoot.
				default:
					return ElementRootType.NonRoot;
			}
		}
	}
}
