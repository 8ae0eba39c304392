/*
 * Static access to the game manager as IGameState, and to its game logic cast to GameConfig.
 */
using IxveVel.InternalGameCode;
using IxveVel.InternalGameCode.Serialization;

namespace IxveVel.Public {
	public static class GameState {
		public static IGameState Instance {
			get {
				return GameManager.Instance;
			}
		}
		
		public static GameConfig Config {
			get {
				return (GameConfig)Instance.GameLogic;
			}
		}
	}
}
