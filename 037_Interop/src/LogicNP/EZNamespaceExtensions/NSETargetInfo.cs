using System;
using System.Collections;
using Interop;

namespace LogicNP.EZNamespaceExtensions
{
	/// <summary>
	///    Provides a mechanism for specifying the attributes of a namespace extension's root
	///    folder, in the form of a custom attribute that is attached to a class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class NSETargetInfo : System.Attribute
	{
		private NSEItemAttributes attributes;
		private string name;
		private NSETarget nseTarget;
		private ControlPanelCategory cpCategory;
		private String protocol;
		/// <summary>
		/// Unless changed, the extension is visible at machine level.
		/// </summary>
		private NSEVisibility nseVisibility = NSEVisibility.LocalMachine;

		/// <summary>
		/// These defaults are what the properties return when never set.
		/// </summary>
		private int iconIndex = -1;
		private string iconFile = string.Empty;

		private string infoTip = string.Empty;
		private string fileSystemFolder = String.Empty;
		/// <summary>
		/// Clone does not copy this table, so a copy starts with no root node properties.
		/// </summary>
		internal Hashtable rootNodeProperties = new Hashtable();
	
		/// <summary>
		///    Initializes an instance of the NSETargetInfo object.
		/// </summary>
		/// <param name="name">
		///    A string that specifies the friendly name of this NSE.
		/// </param>
		/// <param name="nseTarget">
		///    An NSETarget enumerated member which specifies what shell path to associate the
		///    extension with.
		/// </param>
		/// <param name="attributes">
		///    NSEItemAttributes that describes the capabilities of the NSE.
		/// </param>
		public NSETargetInfo(string name, NSETarget nseTarget, NSEItemAttributes attributes)
		{
			// Null and empty names are rejected. Whitespace-only names pass.
			if (name == null || name == string.Empty)
				throw new ArgumentException(ResourceStrings.GetString(6343));

			this.nseTarget = nseTarget;
			this.name = name;
			this.attributes = attributes;
		}

		/// <summary>
		///    Adds a root node property.
		/// </summary>
		/// <param name="name">Property name</param>
		/// <param name="value">Property value</param>
		public void AddRootNodeProperty(string name, object value)
		{
			// Adding an existing name replaces its value. A null name makes Hashtable throw.
			rootNodeProperties[name] = value;
		}

		/// <summary>
		/// Creates a copy of the current NSETargetInfo object.
		/// </summary>
		/// <returns>Copy of the current NSE folder info.</returns>
		public NSETargetInfo Clone()
		{
			// Building the copy through the constructor reapplies the name check.
			NSETargetInfo ni = new NSETargetInfo(name, nseTarget, attributes);
			ni.nseVisibility = nseVisibility;
			ni.iconIndex = iconIndex;
			ni.iconFile = iconFile;
			ni.infoTip = infoTip;
			ni.fileSystemFolder = fileSystemFolder;
			ni.cpCategory = cpCategory;
			ni.protocol = protocol;

			return ni;
		}


		/// <summary>
		///    Gets or sets the control panel category of the namespace extension.
		/// </summary>
		public ControlPanelCategory ControlPanelCategory
		{
			get { return cpCategory; }
			set { cpCategory = value; }
		}

		/// <summary>
		///    Specifies the protocol string property of this instance of a namespace extension.
		///    This is an optional parameter.
		/// </summary>
		public string Protocol
		{
			get { return protocol; }
			set { protocol = value; }
		}

		/// <summary>
		///    Specifies the attributes of the root folder of the namespace extension.
		/// </summary>
		public NSEItemAttributes Attributes
		{
			get { return attributes; }
			set { attributes = value; }
		}

		/// <summary>
		///    Gets or sets the visibility of the namespace extension.
		/// </summary>
		public NSEVisibility NSEVisibility
		{
			get { return nseVisibility; }
			set { nseVisibility = value; }
		}

		/// <summary>
		///    Gets or sets the zero-based index of the root node icon.
		/// </summary>
		public int IconIndex
		{
			get { return iconIndex; }
			set { iconIndex = value; }
		}

		/// <summary>
		///    Gets or sets a string containing the path to the file that contains the icon that
		///    will be used as the root node icon.
		/// </summary>
		public string IconFile
		{
			get { return iconFile; }
			set { iconFile = value; }
		}

		/// <summary>
		///    Gets or sets the infotip for the root node.
		/// </summary>
		public string InfoTip
		{
			get { return infoTip; }
			set { infoTip = value; }
		}

		/// <summary>
		///    Gets or sets the name of the root node of the namespace extension.
		/// </summary>
		public string Name 
		{ 
			set
			{
				// Unlike the constructor, this throws with no message.
				if (value == null || value == string.Empty)
					throw new ArgumentException();

				name = value;
			}
			get { return name; }
		}

		/// <summary>
		///    Gets or sets the file system folder associated with the namespace extension.
		/// </summary>
		public string FileSystemFolder 
		{
			set 
			{
				// Empty cannot be set, so an empty value means the folder was never assigned.
				if (value == null || value == string.Empty)
					throw new ArgumentException();

				fileSystemFolder = value;
			}

			get 
			{ 
				return fileSystemFolder;
			}
		}

		/// <summary>
		///    Specifies the NSETarget of the namespace extension.
		/// </summary>
		public NSETarget Target
		{
			get { return nseTarget; }
			set { nseTarget = value; }
		}	
	}
}
