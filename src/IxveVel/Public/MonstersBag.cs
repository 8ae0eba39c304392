/*
 * Holds an ordered list of monster states and offers queries, counts and removals over it, matched
 * by the exact runtime type of each monster's logic. The copy constructor and CreateCopy pass
 * every monster through Clone, while the IEnumerable constructor and AddMonsters keep the given
 * instances. Total strength and the power sort both use CurrentHP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.InternalGameCode;

namespace IxveVel.Public {
	public class MonstersBag {
		public MonstersBag() {
			_monstersList = new List<IMonsterState>();
		}

		public MonstersBag(MonstersBag bag) {
			_monstersList = new List<IMonsterState>();

			// Each monster goes through Clone rather than being shared by reference with the
			// source bag.
			foreach ( IMonsterState mi in bag._monstersList )
				_monstersList.Add( mi.Clone() );
		}
		
		public MonstersBag( IEnumerable<IMonsterState> monsters ) {
			_monstersList = new List<IMonsterState>( monsters );
		}
		
		/// <summary>
		/// Yields lazily from the live list, so adding or removing monsters while a caller is still
		/// enumerating throws an InvalidOperationException.
		/// </summary>
		public IEnumerable<IMonsterState> GetAllMonsters() {
			foreach ( IMonsterState monsterState in _monstersList ) {
				yield return monsterState;
			}
		}
		
		public IEnumerable<IMonsterState> GetMovingMonsters() {
			foreach ( IMonsterState monsterState in _monstersList ) {
				if ( monsterState.MonsterLogic.CanMoveAround  ) {
					yield return monsterState;
				}
			}
		}

		public void AddMonster( IMonsterLogic monsterType ) {
			AddMonster( monsterType, 1 );
		}
		
		public void AddMonster( IMonsterLogic monsterType, int count ) {
			for ( int i = 0; i < count; ++i ) {
				// Each of the count new states takes the logic's StaticCombatSkill. A count of
				// zero or less adds nothing.
				IMonsterState mi = new MonsterStateInternal( monsterType, monsterType.StaticCombatSkill );
				AddMonster( mi );
			}
		}
		
		public void AddMonster( IMonsterState newMonster ) {
			_monstersList.Add( newMonster );
		}

		public void AddMonsters( MonstersBag newMonsters ) {
			foreach ( IMonsterState newMonster in newMonsters.GetAllMonsters() ) {
				AddMonster( newMonster );
			}
		}

		public bool IsEmpty {
			get {
				return Count() == 0;
			}
		}
		
		public void Clear() {
			_monstersList.Clear();
		}
		
		public int GetTotalStrengthForAllBattleTypes() {
			int ret = 0;
			foreach ( IMonsterState monsterState in GetAllMonsters() ) {
				ret += monsterState.CurrentHP;
			}
			return ret;
		}
		
		public void Remove( IMonsterState monster ) {
			// Compares by reference and scans from the end, so only the last matching entry is
			// removed.
			for ( int i = _monstersList.Count - 1; i >= 0; --i ) {
				if ( monster == _monstersList[ i ] ) {
					_monstersList.RemoveAt( i );
					return;
				}
			}
		}
		
		public void RemoveForType( Type enemyLogicType, int howMany ) {
			// Scans backward so RemoveAt does not shift indices still to be visited. For example,
			// types [A,B,A,A] with howMany 2 remove indices 3 and 2, leaving [A,B].
			for ( int i = _monstersList.Count - 1; i >= 0 && howMany > 0; --i ) {
				// Matches the exact runtime type, so a subclass of enemyLogicType is not counted
				// or removed.
				if ( enemyLogicType == _monstersList[ i ].MonsterLogic.GetType() ) {
					_monstersList.RemoveAt( i );
					--howMany;
					
					if ( howMany == 0 )
						break;
				}
			}
		}
		
		public void RemoveAllForType( Type enemyLogicType ) {
			// Counting first and then removing that many removes every exact-type match.
			RemoveForType( enemyLogicType, Count( enemyLogicType ) );
		}
		
		public int Count( Type enemyLogicType ) {
			int res = 0;
			foreach ( IMonsterState monsterState in _monstersList )
				if ( enemyLogicType == monsterState.MonsterLogic.GetType() )
					++res;
			
			return res;
		}
		
		public int Count() {
			return _monstersList.Count;
		}
		
		public List<IMonsterState> GetMonstersSortedByPower() {
			List<IMonsterState> monstersSorted = new List<IMonsterState>(GetAllMonsters());
			// Sorts by CurrentHP, highest first, because mi2 is compared with mi1. A monster with
			// HP 10 comes before one with HP 4.
			monstersSorted.Sort((IMonsterState mi1, IMonsterState mi2) => mi2.CurrentHP.CompareTo(mi1.CurrentHP) );
			return monstersSorted;
		}
		
    public MonstersBag CreateCopy() {
      return new MonstersBag(this);
    }
    
	public IMonsterState FindMonsterOfType( Type monsterType ) {
			foreach ( IMonsterState monsterState in _monstersList )
				if ( monsterState.MonsterLogic.GetType() == monsterType )
					return monsterState;
			return null;
		}
		
    public override string ToString() {
      StringBuilder res = new StringBuilder();
			
			foreach ( IMonsterState monsterState in _monstersList ) {
				if ( res.Length > 0 )
					res.Append(", ");
				
				res.Append(monsterState.MonsterLogic.DisplayName.Translate());
			}
			
			if ( res.Length == 0 )
				res.Append( "(none)" );
      
			return res.ToString();
		}
		
		/// <summary>
		/// Each access builds a new bag, so callers can fill it without affecting one another.
		/// </summary>
		public static MonstersBag Empty {
			get {
				return new MonstersBag();
			}
		}
		
		/// <summary>
		/// Returns a new list that holds the same monster references, not clones.
		/// </summary>
		public List<IMonsterState> GetUnrolledEnemyList() {
			List<IMonsterState> res = new List<IMonsterState>();
			
			foreach ( IMonsterState monsterState in GetAllMonsters() ) {
				res.Add( monsterState );
			}
			
			return res;
		}
		
		/// <summary>
		/// List.Remove drops the first matching entry, whereas Remove above drops the last
		/// reference match.
		/// </summary>
		public void Kill(IMonsterState monster) {
			_monstersList.Remove(monster);
		}

		protected List<IMonsterState> _monstersList;
	}
}
