/*
 * Holds a monster's hit points and its logic object, keeping the persisted values in a
 * MonsterStateSaveData record that is written and read as XML. Before serialization the state
 * copies its extra bag data and the logic's full type name into that record. After deserialization
 * it recreates the logic by reflection from that name and links it back to this state. The
 * logic-taking constructor and the post-load step both set the logic's MonsterState to this
 * object, so each side can reach the other.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode.Serialization;
using System;

using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

namespace IxveVel.InternalGameCode
{
	[XmlRoot("SaveData")]
	public class MonsterStateSaveData : ISavedGameData
	{
		/// <summary>
		/// Filled just before serialization; after loading it must resolve through Type.GetType to
		/// a type with a public parameterless constructor.
		/// </summary>
		public string ConfigurationType;
		public int MaxHP;
		public int CurrentHP;
		[XmlArrayItem("Entry")]
		public List<Tuplet<string, object>> ExtraData;
	}
	
	public class MonsterStateInternal : DataState, IDataState, IMonsterState
    {
		[DoNotPersist]
		private static XmlSerializer _serializer = new XmlSerializer(typeof(MonsterStateSaveData), string.Empty);
		[DoNotPersist]
		private IMonsterLogic _monsterLogic;
		[DoNotPersist]
		UnityEngine.Sprite _sprite;
		
		private MonsterStateSaveData _savedData;
		
		/// <summary>
		/// Used for loading: _savedData stays null until Deserialize assigns it, so reading HP
		/// before then throws NullReferenceException.
		/// </summary>
		public MonsterStateInternal() { }
		
        public MonsterStateInternal(IMonsterLogic logic, int maxHPOverride)
        {
            this.MonsterLogic = logic;
            this.MonsterLogic.MonsterState = this;
            // The record must exist before MaxHP is set, because the setter writes into it.
            _savedData = new MonsterStateSaveData();
            // Setting MaxHP also sets CurrentHP to the same value, so a new monster starts at full
            // health.
            this.MaxHP = maxHPOverride;
			PostInit();
        }
		
		public IMonsterLogic MonsterLogic
		{ 
			get { return _monsterLogic; } 
			private set { _monsterLogic = value; }
		}
		
		public UnityEngine.Sprite Sprite 
		{ 
			get
			{
				// Loaded on first access from the logic's NormalImagePath, then cached; the sprite
				// is not persisted.
				if(_sprite == null)
				{
		            _sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(MonsterLogic.NormalImagePath);
		            DebugUtils.Assert(_sprite != null, "Could not find enemy token!");
				}

                return _sprite;
			}
		}
		
		public int CurrentHP
		{
			get { return _savedData.CurrentHP; }
	        set
	        {
	            // Clamped to 0..MaxHP: with MaxHP 20, setting 25 stores 20 and setting -3 stores
	            // 0.
	            value = UnityEngine.Mathf.Clamp(value, 0, MaxHP);
				_savedData.CurrentHP = value;
	        }
		}
		
		public int MaxHP
		{
			get { return _savedData.MaxHP; }
			private set
			{
				_savedData.MaxHP = value;
            	// Runs after the maximum is stored, so the clamp in CurrentHP already uses the new
            	// value.
            	CurrentHP = value;
			}
		}

		#region DataState Methods
		
		public override void VisitBeforeSerialization(GameObjectsGatherer gatherer, SerializationType serializationType)
		{
			_savedData.ExtraData = GetBagForSerialization();
			_savedData.ConfigurationType = this.MonsterLogic.GetType().FullName;
			gatherer.AddObject(this, false);
		}

		public override void VisitAfterDeserialization(GameObjectsGatherer gameObjects, SerializationType serializationType)
		{
			MonsterLogic = (IMonsterLogic)Activator.CreateInstance(Type.GetType(_savedData.ConfigurationType));
			MonsterLogic.MonsterState = this;
			SetBagAfterSerialization(_savedData.ExtraData);
		}
		
		public override void Serialize(XmlWriter writer, SerializationType serializationType)
        {
			Serializer.SerializeObject(_serializer, writer, _savedData);
        }

        public override void Deserialize(StringReader sr, int id, SerializationType serializationType)
        {
            UniqueId = id;
			_savedData = (MonsterStateSaveData)Serializer.DeserializeObject(_serializer, sr);
        }
		
		#endregion
		
        public IMonsterState Clone()
        {
            // MonsterLogic must be a BaseMonster or the cast throws; the constructor resets HP to
            // full, so the current value is copied afterwards.
            var copy = new MonsterStateInternal(((BaseMonster)MonsterLogic).Clone(), MaxHP);
			copy.CurrentHP = CurrentHP;
            return copy;
        }
    }
}
