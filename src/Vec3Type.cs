/// <summary>
/// One axis of a Vector3.
/// </summary>
public enum Vec3Type
{
	x,
	y,
	z,
}
