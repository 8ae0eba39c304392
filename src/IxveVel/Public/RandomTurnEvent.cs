using UnityEngine;
using Serializer = IxveVel.InternalGameCode.Serialization.Serializer;

namespace IxveVel.Public {
	/// <summary>
	/// Keeps the next trigger turn in the data storage under the event name: 0 means not yet
	/// scheduled, -1 means never again.
	/// </summary>
	public class RandomTurnEvent {
		private const int NEVER_TRIGGER_AGAIN = -1;
		private IDataState _dataStorage;
		private string _eventName;
		public int MinimumTurn;
		public int MaximumTurn;
		public int RecurringInterval;
		public int RandomWait;
		public int Chance = 100;

		public RandomTurnEvent( IDataState dataStorage, string eventName ) {
			_dataStorage = dataStorage;
			_eventName = eventName;
		}

		/// <summary>
		/// Order matters: base turn first, then the random wait, then the maximum check. Example:
		/// MinimumTurn 5, current turn 3, RandomWait 2 gives 5 to 7; with MaximumTurn 6 a result of
		/// 7 becomes -1.
		/// </summary>
		private int AdvanceAndStoreNextTriggerTurn( int currentTurn, int nextTriggerTurn ) {
			if ( nextTriggerTurn == NEVER_TRIGGER_AGAIN )
				return nextTriggerTurn;
			
			// if not scheduled yet, compute the first trigger turn
			if ( nextTriggerTurn == 0 ) {
				// advance to MinimumTurn if it hasn't been reached yet.  Otherwise use the current turn count.
				nextTriggerTurn = UnityEngine.Mathf.Max( MinimumTurn, currentTurn );
			} else if ( RecurringInterval <= 0 ) {
				// cease triggering now
				nextTriggerTurn = NEVER_TRIGGER_AGAIN;
			} else {
				// add recurring interval
				nextTriggerTurn += RecurringInterval;
			}
			
			// The random wait and maximum apply only while the event is still scheduled.
			if ( nextTriggerTurn > NEVER_TRIGGER_AGAIN ) {
				if ( RandomWait > 0)
					nextTriggerTurn += Rnd.RollWithZero( RandomWait );
				
				if ( MaximumTurn > 0 && nextTriggerTurn > MaximumTurn ) {
					// passed maximum turn, cease triggering now
					nextTriggerTurn = NEVER_TRIGGER_AGAIN;
				}
			}
			
			_dataStorage.StoreData( _eventName, nextTriggerTurn );
			return nextTriggerTurn;
		}
		
		/// <summary>
		/// Returns true if this event should trigger this turn
		/// </summary>
		public bool IsTriggeredThisTurn( int currentTurn ) {
			// A missing entry reads as 0, so the event is scheduled on first use.
			int nextTriggerTurn = (int)_dataStorage.GetData( _eventName, 0 );
			
			// Schedule the first trigger turn if none is stored yet.
			if ( nextTriggerTurn == 0) {
				nextTriggerTurn = AdvanceAndStoreNextTriggerTurn( currentTurn, nextTriggerTurn );
			}

			bool isTriggered = nextTriggerTurn == currentTurn;
			if ( isTriggered ) {
				// PercentRoll lies in (0, 100], so Chance 100 always passes and Chance 0 never
				// does.
				if ( Rnd.PercentRoll() > Chance ) {
					isTriggered = false;
				}
				// The schedule advances even when the chance roll fails, so a failed roll uses up
				// this occurrence.
				nextTriggerTurn = AdvanceAndStoreNextTriggerTurn( currentTurn, nextTriggerTurn );
			}
			
			return isTriggered;
		}
	}
}
