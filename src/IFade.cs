/// <summary>
/// Marks a graphic that fades the screen.
/// </summary>
public interface IFade
{
}
