using System;

namespace cyroRel.Utils.VirtualDataPresenter
{
    /// <summary>
    /// Translates logical data types and system / framework types of Data Presenter.
    /// 
    /// .NET and C# evolve, thus requiring an explicit level translation.
    /// </summary>
    public interface IVirtualPresenterPropertyTypeConverter
    {
        /// <summary>
        /// given primary enumerated data presenter property type <see cref="VirtualPresenterPropertyType"/> generate a representation
        ///  in the underlying data type system as .NET type.
        /// </summary>
        Type ElementTypeToPropertyType(VirtualPresenterPropertyType elementType);
        
        /// <summary>
        /// This is the reverse of ElementTypeToPropertyType, though the two are not exact inverses.
        /// </summary>
        VirtualPresenterPropertyType PropertyTypeToElementType(Type elementType);
    }
}
