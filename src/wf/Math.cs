/*
 * Clamps value into min to max, testing min first.
 */
namespace wf
{
	public static class Math
	{
		public static float RoundMinMax(float value, float min, float max)
		{
			if (value < min)
			{
				return min;
			}
			if (max < value)
			{
				return max;
			}
			return value;
		}
	}
}
