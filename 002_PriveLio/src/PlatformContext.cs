/*
 * The platform's scene object (Platform.Info); the store context (UncleBillContext) sits on the
 * same GameObject.
 */
using UnityEngine;

public class PlatformContext : MonoBehaviour
{
	public enum StoreType
	{
		GoogleStore,
		AppleStore,
		AmazonStore
	}
}
