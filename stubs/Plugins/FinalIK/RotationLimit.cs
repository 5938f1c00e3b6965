// Stands in for Final IK's rotation limits (RootMotion.FinalIK.RotationLimit): a bone's local rotation clamped relative to its starting pose.
using UnityEngine;

namespace RootMotion.FinalIK
{
	public abstract class RotationLimit : MonoBehaviour
	{
		public Quaternion defaultLocalRotation;

		bool initiated;

		protected virtual void Awake()
		{
			defaultLocalRotation = transform.localRotation;
			initiated = true;
		}

		/// <summary>
		/// The rotation limited in the space of the default local rotation; changed tells whether
		/// the limit had to change it.
		/// </summary>
		public Quaternion GetLimitedLocalRotation(Quaternion localRotation, out bool changed)
		{
			if (!initiated)
			{
				Awake();
			}
			Quaternion r = Quaternion.Inverse(defaultLocalRotation) * localRotation;
			Quaternion limited = LimitRotation(r);
			changed = limited != r;
			if (!changed)
			{
				return localRotation;
			}
			return defaultLocalRotation * limited;
		}

		protected abstract Quaternion LimitRotation(Quaternion rotation);
	}
}
