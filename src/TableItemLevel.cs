/// <summary>
/// Item level curves per grade, read the same way as the hero ones.
/// </summary>
public class TableItemLevel : TableCharacterLevel 
{
}
