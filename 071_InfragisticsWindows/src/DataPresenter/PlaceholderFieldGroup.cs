/*
 * Stands in for another field item in a tree-view layout, taking its layout presence and validity
 * from that mapped item rather than from its own state. The constructor stores the mapped group
 * before calling Initialize with the owner. InitializeChildren copies children from the mapped
 * item when it is a FieldGroup. SetPlaceholderIndex records a position that PlaceholderIndex reads
 * back.
 */
using System.Windows;

using Infragistics.Collections;

namespace Infragistics.Windows.DataPresenter
{
	internal class PlaceholderFieldGroup : FieldGroup
	{
		#region Member Variables

		int _placeholderIndex;
		FieldItem	_mappedTreeField;

		#endregion // Member Variables

		#region Constructor

		internal PlaceholderFieldGroup( FieldLayout owner, FieldGroup mappedGroup )
		{
			this.MappedTreeField = mappedGroup;

			this.Initialize( owner );
		}

		#endregion // Constructor

		#region Base Class Overrides

			#region IsInLayout

		internal override bool IsInLayout
		{
			get
			{
				FieldItem mappedField = this.MappedTreeField;

				// In layout only when a mapped item exists, is itself in layout and its resolved
				// visibility is not Collapsed, so a Hidden mapped item still counts as in layout.
				return null != mappedField
					&& mappedField.IsInLayout
					&& Visibility.Collapsed != mappedField.VisibilityResolved;
			}
			set
			{
				// The value is stored on the base, but the getter above ignores it and always
				// derives the result from the mapped item.
				base.IsInLayout = value;
			}
		}

			#endregion // IsInLayout

			#region IsPlaceholderForTreeViewInternal

		internal override bool IsPlaceholderForTreeViewInternal
		{
			get { return true; }
		}

			#endregion // IsPlaceholderForTreeViewInternal

			#region IsValid

		internal override bool IsValid
		{
			get 
			{ 
				FieldLayout owner = this.Owner;

				// Valid only while the owner exists and is in tree view, and the mapped item
				// exists and is itself valid.
				return null != owner
					&& owner.IsTreeView
					&& null != this.MappedTreeField
					&& this.MappedTreeField.IsValid;
			}
		}

			#endregion // IsValid

			#region MappedField

		internal override FieldItem MappedTreeField
		{
			get { return _mappedTreeField; }
			set
			{
				_mappedTreeField = value;
			}
		}

			#endregion // MappedField

			#region MappedField_NoVerify

		internal override FieldItem MappedTreeField_NoVerify
		{
			get { return _mappedTreeField; }
		}

			#endregion // MappedField_NoVerify

			#region SetPlaceholderIndex

		internal override void SetPlaceholderIndex( int index )
		{
			_placeholderIndex = index;
		}

			#endregion // SetPlaceholderIndex

		#endregion // Base Class Overrides

		#region Properties

		internal int PlaceholderIndex
		{
			get{ return _placeholderIndex; }
		}

		#endregion // Properties

		#region Methods

			#region InitializeChildren

		internal void InitializeChildren()
		{
			FieldGroup mappedGroup = this.MappedTreeField as FieldGroup;

			// Nothing happens when the mapped item is null or not a FieldGroup. Children are built
			// using the mapped group's own owner, not this placeholder's owner.
			if ( null != mappedGroup )
				this.Children.InitializeFromMappedFields( mappedGroup.Owner, mappedGroup );
		}

			#endregion // InitializeChildren

		#endregion // Methods
	}
}
