/// <summary>
/// A CSV table read from the game data, cell by cell.
/// </summary>
public class CsvParser : ixtador.CsvReader
{
}
