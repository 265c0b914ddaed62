/*
 * Declares Copy, Move and Cascade methods taking a PhotoInfo, each with an empty body.
 */
using PhotoHelpers;

namespace PhotoMidTier
{
	public class FileOperations
	{
		public FileOperations()
		{
		}

		public void Copy(PhotoInfo photoInfo)
		{
		}

		public void Move(PhotoInfo photoInfo)
		{
		}

		public void Cascade(PhotoInfo photoInfo)
		{
		}
	}
}
