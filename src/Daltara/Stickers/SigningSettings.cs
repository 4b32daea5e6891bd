/*
 * Serializable holder for a signing flag and two provisioning profile strings.
 */
using UnityEngine;

namespace Daltara.Stickers
{
	[System.Serializable]
	public class SigningSettings
	{
		public bool AutomaticSigning;
		public string ProvisioningProfile;
		public string ProvisioningProfileSpecifier;
	}
}
