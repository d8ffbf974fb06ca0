// Stand-in for the licence of another of the maker's products, whose library is not shipped here.
// It always answers that this licence is not valid, so the program's own licence check decides.
namespace Quest.LogReader.SqlServer
{
	public static class LSLicense
	{
		public enum LicenseState { Valid, NotValid }

		public static LicenseState CheckState()
		{
			return LicenseState.NotValid;
		}
	}
}
