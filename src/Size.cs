/// <summary>
/// Pair of a width and a height of any element type.
/// </summary>
public struct Size<T>
{
	public T width;
	public T height;
}
