using System;
using System.ComponentModel;

namespace C1.Win
{
	/// <summary>
	/// Licence provider of the spell engine (SpellEngine's LicenseProviderAttribute). No licence for
	/// it can be had here, so it grants none: LicenseManager.Validate then refuses the type.
	/// </summary>
	internal class ProviderInfo : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			return null;
		}
	}
}
