/*
 * Answers whether a document can be copied or moved, or a folder moved, between two ItemURIs. The
 * factory builds one utilities object per payload, wraps it in an ItemValidations and returns
 * both, so the caller holds the same utilities instance the checks used. Each check asks the
 * utilities in a fixed order, and a true result from any Verify call means the operation is
 * refused.
 */
using System;
using System.Threading.Tasks;
using Nornenia.Unify.CommonItemURI;
using Microsoft.Extensions.Logging;
using cyroRel.Common.Resources;

namespace cyroRel.Common {
	public class ItemValidationsFactory : IItemValidationsFactory {
		private readonly IItemValidationsUtilsFactory _utilsFactory;

		/// <summary>
		/// The utilities factory is created here, so a null callbacks or logger throws
		/// ArgumentNullException when this factory is constructed, not later in Build.
		/// </summary>
		public ItemValidationsFactory(IItemValidationsUtils_Callbacks callbacks, ILogger logger) {
			this._utilsFactory = new ItemValidationsUtilsFactory(callbacks, logger);
		}

		/// <summary>
		/// Each call creates a fresh utilities instance for this payload, shared by the returned
		/// validations and the returned utilities.
		/// </summary>
		public (IItemValidations, IItemValidationUtils) Build(object payload) {
			var utils = this._utilsFactory.Build(payload);
			var validations = new ItemValidations(utils);

			return (validations, utils);
		}

	}

	public class ItemValidations : IItemValidations {
		private readonly IItemValidationUtils _utils;

		public ItemValidations(IItemValidationUtils utils) {
			this._utils = utils ?? throw new ArgumentNullException("utils");
		}

		/// <summary>
		/// The checks run in order and the first Verify that returns true ends the method with
		/// false, so later checks are skipped. For example, a hierarchy failure means neither
		/// security check is called.
		/// </summary>
		public bool CanCopyDocument(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI) {
			if (this._utils.VerifyHierarchyForCopy(sourceDocumentItemURI, targetElementItemURI)) {
				return false;
			}

			if (this._utils.VerifySecurityForCopy(sourceDocumentItemURI, "sourceDocumentItemURI")) {
				return false;
			}

			if (this._utils.VerifySecurityForPaste(targetElementItemURI, "targetElementItemURI", true)) {
				return false;
			}

			return true;
		}

		public bool CanMoveDocument(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI) {
			// Moving a document and moving a folder both use the same-folder check but pass
			// different localized messages.
			if (this._utils.VerifyNotSameFolder(sourceDocumentItemURI, targetElementItemURI, Localization.ValidationError_MoveDocumentExists)) {
				return false;
			}
			
			if (this._utils.VerifyHierarchyForMove(sourceDocumentItemURI, targetElementItemURI)) {
				return false;
			}

			if(this._utils.VerifySiteForMove(sourceDocumentItemURI, targetElementItemURI)) {
				return false;
			}
			
			if(this._utils.VerifySecurityForCut(sourceDocumentItemURI, "sourceDocumentItemURI")) {
				return false;
			}

			if(this._utils.VerifySecurityForPaste(targetElementItemURI, "targetElementItemURI", true)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Only the level count is awaited, and it runs last, so it is reached only after every
		/// synchronous check has returned false.
		/// </summary>
		public async Task<bool> CanMoveFolder(ItemURI sourceElementItemURI, ItemURI targetElementItemURI) {
			if(this._utils.VerifyNotSameFolder(sourceElementItemURI, targetElementItemURI, Localization.ValidationError_MoveFolderIsSame)) {
				return false;
			}

			if(this._utils.VerifyHierarchyForMove(sourceElementItemURI, targetElementItemURI)) {
				return false;
			}

			if(this._utils.VerifySiteForMove(sourceElementItemURI, targetElementItemURI)) {
				return false;
			}

			if(this._utils.VerifyTargetIsNotChildFolder(sourceElementItemURI, targetElementItemURI)) {
				return false;
			}

			if(this._utils.VerifySourceIsNoDirectChildFolder(sourceElementItemURI, targetElementItemURI)) {
				return false;
			}
			
			if(this._utils.VerifySecurityForCut(sourceElementItemURI, "sourceElementItemURI")) {
				return false;
			}

			if(this._utils.VerifySecurityForPaste(targetElementItemURI, "targetElementItemURI", false)) {
				return false;
			}

			if (await this._utils.VerifyLevelCount(sourceElementItemURI, targetElementItemURI)) {
				return false;
			}

			return true;
		}
		
	}

	public class ItemValidationsUtilsFactory : IItemValidationsUtilsFactory {
		private readonly IItemValidationsUtils_Callbacks _callbacks;
		private readonly ILogger _log;

		public ItemValidationsUtilsFactory(IItemValidationsUtils_Callbacks callbacks, ILogger log) {
			this._callbacks = callbacks ?? throw new ArgumentNullException("callbacks");
			this._log = log ?? throw new ArgumentNullException("log");
		}

		/// <summary>
		/// The callbacks and logger are shared by every utilities instance built here, while each
		/// payload goes into its own new instance.
		/// </summary>
		public IItemValidationUtils Build(object payload) {
			return new ItemValidationsUtils(this._callbacks, this._log, payload);
		}
	}
}
