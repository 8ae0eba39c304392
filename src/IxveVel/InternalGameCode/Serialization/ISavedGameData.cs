/*
 * Declares an empty interface, so implementing it requires no members.
 */
namespace IxveVel.InternalGameCode.Serialization
{
    public interface ISavedGameData
    {
    }
}
