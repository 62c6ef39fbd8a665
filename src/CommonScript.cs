/*
 * Stores the device's unique identifier in the global setup field.
 */
namespace Assets.Scripts.Logic.Purchasing
{
	public static class CommonScript
	{
		public static void SetDeviceID()
		{
			GlobalSetup.deviceID = DeviceUniqueIdentifier.Get();
		}
	}
}
