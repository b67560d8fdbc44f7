using System;

namespace Infragistics
{
	/// <summary>
	/// Marks the namespace, class, struct, enum, constructor, public/protected property, method, public/protected field, event, interface, or delegate as a product feature when compiled with DEBUG defined.
	///
	/// This attribute will NEVER be compiled, or referenced
	/// in an application created with Infragistics™ products, and can not be
	/// accessed; it is intent is to allow compile-time querying
	/// of Infragistics .DLLs and .OCXs assemblies for the purpose
	/// of identifying product features.
	/// </summary>
	[Serializable]
	[AttributeUsage(AttributeTargets.Assembly |
		AttributeTargets.Class |
		AttributeTargets.Struct |
		AttributeTargets.Enum |
		AttributeTargets.Constructor |
		AttributeTargets.Method |
		AttributeTargets.Property |
		AttributeTargets.Field |
		AttributeTargets.Event |
		AttributeTargets.Interface |
		AttributeTargets.Delegate,
		Inherited=false)]
	[System.Diagnostics.Conditional("DEBUG")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
	internal class InfragisticsFeatureAttribute : Attribute
	{
		/// <summary>
		/// Because the class is Conditional("DEBUG"), uses of this attribute are emitted into
		/// metadata only where DEBUG is defined at the point of use, so release builds carry none
		/// of these values. Inherited=false keeps it off derived members in inherited lookups.
		/// </summary>
		public InfragisticsFeatureAttribute()
		{
		}

		/// <summary>
		/// The properties are plain field pairs with no checks; unset values stay false or null.
		/// </summary>
		bool exclude;

		/// <summary>
		/// Excludes the feature from reporting tools for the purpose of counting product features.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
		public bool Exclude
		{
			get { return exclude; }
			set { exclude = value; }
		}

		string featureName;

		/// <summary>
		/// The name of the feature. If the feature name is omitted then the feature
		/// name is assumed to match the name of the logical parent to which the 
		/// feature attribute is applied.
		/// </summary>
		public string FeatureName
		{
			get { return featureName; }
			set { featureName = value; }
		}

		string subfeatureName;

		/// <summary>
		/// The name of the subfeature within a feature. The subfeature combination
		/// is expected to be unique. There is not guarantee of functionality if 
		/// multiple subfeatures with the same name are supplied for a single feature.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)] 
		public string SubFeatureName
		{
			get { return subfeatureName; }
			set { subfeatureName = value; }
		}

		string version;

		/// <summary>
		/// The version with which the feature (or subfeature) was introduced.
		/// </summary>
		public string Version
		{
			get { return version; }
			set { version = value; }
		}
	}
}
