/// <summary>
/// One level's saved progress.
/// </summary>
public class Level
{
    public bool available;
    public int stars;
}
