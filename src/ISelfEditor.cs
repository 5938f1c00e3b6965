/// <summary>
/// A component that can reset its values and look up its own child objects.
/// </summary>
public interface ISelfEditor
{
	void ValueReset();

	void FindObject();
}
