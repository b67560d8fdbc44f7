using System.Collections.Generic;
using System.Reflection;
using System.Security;
using System.Text;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.Excel.CalcEngine;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Allows you to configure workbook load options.
	/// </summary>
	public class WorkbookLoadOptions : WorkbookOptionsBase
	{
		#region Member Variables

		private bool _autoResumeCalculations = true;
		private string _openPassword;
		private SecureString _openPasswordSecure;
		private List<Assembly> _userDefinedFunctionLibraries;
		private List<ExcelCalcFunction> _userDefinedFunctions;
		private bool _isDuplicateFormulaParsingOptimized = true;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instanced of the <see cref="WorkbookLoadOptions"/> class.
		/// </summary>
		/// <param name="packageFactory">The package factory to use for processing the workbook, or null</param>
		public WorkbookLoadOptions(IPackageFactory packageFactory = null)
			: base(packageFactory)
		{
		}

		/// <summary>
		/// Initializes a new instanced of the <see cref="WorkbookLoadOptions"/> class using the specified
		/// open password.
		/// </summary>
		/// <param name="openPassword">The open password of the workbook</param>
		/// <param name="packageFactory">The package factory to use for processing the workbook, or null</param>
		public WorkbookLoadOptions(string openPassword, IPackageFactory packageFactory = null)
			: base(packageFactory)
		{
			// The OpenPassword setter clears any secure password, so only this form remains.
			this.OpenPassword = openPassword;
		}

		/// <summary>
		/// Initializes a new instanced of the <see cref="WorkbookLoadOptions"/> class using the specified
		/// open password.
		/// </summary>
		/// <param name="openPasswordSecure">The open password of the workbook</param>
		/// <param name="packageFactory">The package factory to use for processing the workbook, or null</param>
		/// <param name="verifyExcel2007Xml">True if Excel 2007 workbooks should be verified before loading</param>
		public WorkbookLoadOptions(SecureString openPasswordSecure, IPackageFactory packageFactory = null, bool verifyExcel2007Xml = true)
			: base(packageFactory)
		{
			// The OpenPasswordSecure setter clears any plain password, so at most one form is ever
			// set.
			this.OpenPasswordSecure = openPasswordSecure;
		}

		#endregion

		#region GetOpenPasswordUnicode

		/// <summary>
		/// Returns the password as UTF-16 bytes. When no password is set, a fixed built-in string
		/// is encoded instead.
		/// </summary>
		internal byte[] GetOpenPasswordUnicode()
		{
			if (this.HasOpenPassword)
				return Utilities.GetPasswordUnicode(this.OpenPassword, this.OpenPasswordSecure);
			else
				return UnicodeEncoding.Unicode.GetBytes("VelvetSweatshop");
		}

		#endregion //GetOpenPasswordUnicode

		#region SetOpenPasswordOnWorkbook

		internal void SetOpenPasswordOnWorkbook(Workbook workbook)
		{
			// At most one of these is non-null, because each setter clears the other.
			if (this.OpenPassword != null)
				workbook.SetOpenPassword(this.OpenPassword);

			if (this.OpenPasswordSecure != null)
				workbook.SetOpenPassword(this.OpenPasswordSecure);
		}

		#endregion //SetOpenPasswordOnWorkbook

		#region HasOpenPassword

		internal bool HasOpenPassword
		{
			get { return this._openPassword != null || this._openPasswordSecure != null; }
		}
		#endregion

		#region HasUserDefinedFunctions

		internal bool HasUserDefinedFunctions
		{
			get
			{
				// The lists are created lazily by their getters, so an empty list counts the same
				// as no list.
				return (null != _userDefinedFunctionLibraries && _userDefinedFunctionLibraries.Count > 0)
				  || (null != _userDefinedFunctions && _userDefinedFunctions.Count > 0);
			}
		}

		#endregion  // HasUserDefinedFunctions

		#region OpenPassword

		/// <summary>
		/// Gets or sets the workbook open password
		/// </summary>
		public string OpenPassword
		{
			get { return this._openPassword; }
			set
			{
				this._openPassword = value;
				this._openPasswordSecure = null;
			}
		}

		#endregion

		#region OpenPasswordSecure

		/// <summary>
		/// Gets or sets the workbook open password
		/// </summary>
		public SecureString OpenPasswordSecure
		{
			get { return this._openPasswordSecure; }
			set
			{
				if (this._openPassword != null)
					this._openPassword = null;

				this._openPasswordSecure = value;
			}
		}

		#endregion

		#region UserDefinedFunctionLibraries

		/// <summary>
		/// Gets a collection reflecting any libraries providing user defined functions that this 
		/// workbook might use.
		/// </summary>
		public IList<Assembly> UserDefinedFunctionLibraries
		{
			get
			{
				// Created on first access so callers can add to it directly. Reading it alone
				// makes it non-null but still empty.
				if (null == _userDefinedFunctionLibraries)
					_userDefinedFunctionLibraries = new List<Assembly>();

				return _userDefinedFunctionLibraries;
			}
		}

		#endregion

		#region UserDefinedFunctions

		/// <summary>
		/// Gets a collection reflecting all instances of user defined functions that this workbook might use.
		/// </summary>
		public IList<ExcelCalcFunction> UserDefinedFunctions
		{
			get
			{
				if (null == _userDefinedFunctions)
					_userDefinedFunctions = new List<ExcelCalcFunction>();

				return _userDefinedFunctions;
			}
		}

		#endregion

		#region Culture

		/// <summary>
		/// Gets or sets the culture of the workbook.
		/// </summary>
		public System.Globalization.CultureInfo Culture
		{
			get;
			set;
		}
		#endregion

		#region AutoResumeCalculations

		/// <summary>
		/// Gets or sets a value indicating whether calculations should be resumed automatically.
		/// </summary>
		public bool AutoResumeCalculations
		{
			get { return _autoResumeCalculations; }
			set { _autoResumeCalculations = value; }
		}

		#endregion

		#region IsDuplicateFormulaParsingOptimized

		/// <summary>
		/// Gets or sets a value indicating whether optimizations should be applied for duplicate formula parsing during post-load. 
		/// </summary>
		public bool IsDuplicateFormulaParsingOptimized
		{
			get { return _isDuplicateFormulaParsingOptimized; }
			set { _isDuplicateFormulaParsingOptimized = value; }
		}

		#endregion

		#region ScreenDpi

		/// <summary>
		/// Gets/sets the screen dpi of the monitor where the workbook will be displayed. This 
		/// will be used when calculating the display metrics.
		/// </summary>
		public System.Windows.Size ScreenDpi
		{
			get { return _screenDpi; }
			set
			{
				// An unchanged value skips validation. Size.Empty, the default, means no DPI was
				// supplied.
				if (_screenDpi == value)
					return;

				Workbook.ValidateScreenDpi(value);
				_screenDpi = value;
			}
		}

		/// <summary>
		/// Local member for property
		/// </summary>
		private System.Windows.Size _screenDpi = System.Windows.Size.Empty;
		#endregion
	}
}
