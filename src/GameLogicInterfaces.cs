/// <summary>
/// Both interfaces here declare no members, so implementing them requires nothing.
/// </summary>
public interface IGameplayElementLogic
{
}

public interface IGameLogic
{
}
