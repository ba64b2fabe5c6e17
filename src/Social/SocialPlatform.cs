/*
 * Supported platforms; LinkCodes uses their names as link codes.
 */
namespace Elravan.Social
{
	public enum SocialPlatform
	{
		GooglePlay,
		Facebook
	}
}
