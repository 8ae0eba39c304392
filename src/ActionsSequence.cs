// What GameManager performs once the player has picked the point or the room it waits for
public abstract class ActionsSequence
{
    /// <summary>
    /// Runs the sequence; each subclass supplies its own steps.
    /// </summary>
    public abstract void Perform();
}
