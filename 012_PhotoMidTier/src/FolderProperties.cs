using System.Windows.Forms;

using PhotoGlobals;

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
