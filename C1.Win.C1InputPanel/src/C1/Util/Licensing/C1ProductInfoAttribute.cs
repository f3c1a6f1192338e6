using System;

namespace C1.Util.Licensing
{
	/// <summary>
	/// Specifies information on the product that owns the attribute's host assembly
	/// or on the host control.
	///
	/// Controls may define more than one attribute.
	/// </summary>
	[
		AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class,
		Inherited = false,
		AllowMultiple = true)
	]
	internal class C1ProductInfoAttribute : Attribute
	{
		/// <summary>
		/// Values are stored as passed, with no checks, so null or empty strings reach the getters
		/// unchanged.
		/// </summary>
		private string			_productCode;
		private string			_productGUID;


		public C1ProductInfoAttribute(string productCode, string productGUID)
		{
			_productCode = productCode;
			_productGUID = productGUID;
		}


		public string ProductCode
		{
			get
			{
				return _productCode;
			}
		}


		public string ProductGUID
		{
			get
			{
				return _productGUID;
			}
		}
        /// <summary>
        /// Keeps only code and identifier, so attributes differing only in the flag read back
        /// identically.
        /// </summary>
        public C1ProductInfoAttribute(string productCode, string productGUID, bool primary) : this(productCode, productGUID) { }
	}
}
