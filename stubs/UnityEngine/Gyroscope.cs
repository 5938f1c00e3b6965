// Stands in for the Unity engine's Gyroscope (a device: the host sets what it reads).
namespace UnityEngine
{
	public class Gyroscope
	{
		public Gyroscope()
		{
			attitude = Quaternion.identity;
		}

		public bool enabled { get; set; }
		public Quaternion attitude { get; set; }
		public Vector3 rotationRateUnbiased { get; set; }
		public Vector3 userAcceleration { get; set; }
	}
}
