using System;

namespace telmeren.IO
{
	/// <summary>
	/// The version of a file format that a class writes. With AutoUpdate, a file of an older
	/// version is rewritten in this version when it is loaded.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class VersionAttribute : Attribute
	{
		public bool AutoUpdate { get; set; }
		public int Version { get; set; }
	}
}
