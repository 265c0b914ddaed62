using System.Windows.Forms;

using PhotoGlobals;
using PhotoHelpers;
using PhotoDataAccess;

namespace PhotoMidTier
{
	/// <summary>
	/// Summary description for FolderProperties.
	/// </summary>
	public class FolderProperties
	{
		public FolderProperties()
		{
		}
	}
}
