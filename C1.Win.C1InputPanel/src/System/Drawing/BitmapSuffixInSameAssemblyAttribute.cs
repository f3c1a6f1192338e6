using System;

namespace System.Drawing
{
	/// <summary>
	/// This assembly level attribute is used by the framework
	/// to resolve the special bitmap names for drawing.
	/// It specifies that resource loads of ICO and BMP files
	/// with names that end with the bitmap suffix are to be
	/// loaded from the assembly that includes this attribute.
	/// </summary>
	[AttributeUsageAttribute (AttributeTargets.Assembly)]
	internal class BitmapSuffixInSameAssemblyAttribute: Attribute
	{
		/// <summary>
		/// Carries no data; its presence alone redirects suffixed ICO and BMP loads to this
		/// assembly.
		/// </summary>
		public BitmapSuffixInSameAssemblyAttribute() {}
	}
}
