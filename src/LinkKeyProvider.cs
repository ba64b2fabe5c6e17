/*
 * Supplies the key sent with a link. For Odin links it is an MD5 hash of the id plus a fixed
 * suffix, delivered synchronously before GetLinkKey returns. For other codes it is the social
 * manager's access token for the platform mapped from the link code.
 */
using System;
using Elravan.Social;
using Elravan.Utils;

namespace Elravan.Auth
{
	public class LinkKeyProvider
	{
		private readonly ISocialManager _socialManager;

		public LinkKeyProvider(ISocialManager socialManager)
		{
			_socialManager = socialManager;
		}

		public void GetLinkKey(string linkCode, string linkId, Action<object> onLinkKeyReceived)
		{
			if (linkCode == LinkCodes.ODIN)
			{
				onLinkKeyReceived(Md5.GetHash(linkId + "_ODIN_KEY_SALT_PLACEHOLDER"));
			}
			else
			{
				_socialManager.GetAccessToken(LinkCodes.GetPlatform(linkCode), onLinkKeyReceived);
			}
		}
	}
}
