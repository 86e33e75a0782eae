// Stand-in for the installed-app check plugin: whether a package is installed on the device
// stand-in (the environment variable INSTALLED_PACKAGES, comma-separated).
using Stubs;

public static class ProductExistsPlug
{
	public static bool CheckIsGameExist(string bundleId)
	{
		return InstalledPackages.Contains(bundleId);
	}
}
