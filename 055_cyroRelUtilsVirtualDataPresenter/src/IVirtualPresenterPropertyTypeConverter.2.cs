/*
 * Contract that converts between VirtualPresenterPropertyType values and CLR types in both
 * directions.
 */
using System;


namespace cyroRel.Utils.VirtualDataPresenter;

public interface IVirtualPresenterPropertyTypeConverter
{
	Type ElementTypeToPropertyType(VirtualPresenterPropertyType elementType);
	VirtualPresenterPropertyType PropertyTypeToElementType(Type elementType);
}
