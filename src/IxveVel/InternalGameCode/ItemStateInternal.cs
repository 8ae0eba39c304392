using System;
using System.Collections.Generic;
using System.IO;

using IxveVel.Public;

using IxveVel.InternalGameCode.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace IxveVel.InternalGameCode
{
	[XmlRoot("SaveData")]
	public class ItemStateSaveData : ISavedGameData
	{
		public string ConfigurationType;
		public int UsesLeft;
        [XmlArrayItem("Entry")]
        public List<Tuplet<string, object>> ExtraData;

	}

	/// <summary>
	/// The internal state of an item.
	/// Items are acquired when a character find items or acquire a level.
	/// They can be used in combat, or in some instance for passive upgrades;
	/// </summary>
	public class ItemStateInternal : DataState, IItemState
	{
		private ItemStateSaveData _savedData;
		
		//the item logic needs to be accessed only within this instance
		[DoNotPersist]
		private IItemLogic _itemLogic;

		/// <summary>
		/// Left empty for loading; the save data stays null until Deserialize fills it.
		/// </summary>
		public ItemStateInternal() {}

		public ItemStateInternal(IItemLogic logic)
		{
			ItemLogic = logic;
			ItemLogic.ItemState = this;
			_savedData = new ItemStateSaveData();
			// Uses are copied from the logic only here; afterwards the save data holds the count.
			_savedData.UsesLeft = logic.NumberOfUses;
			PostInit();
		}

		public IItemLogic ItemLogic
		{
			get { return _itemLogic; }
			private set { _itemLogic = value; }
		}

		public override void VisitBeforeSerialization( GameObjectsGatherer gatherer, SerializationType serializationType )
		{
			_savedData.ExtraData = GetBagForSerialization();
			_savedData.ConfigurationType = ItemLogic.GetType().FullName;
			gatherer.AddObject(this, false);
		}

		public override void VisitAfterDeserialization( GameObjectsGatherer gameObjects, SerializationType serializationType )
		{
			// Recreates the logic from the full type name stored on save, so the logic class needs
			// a public parameterless constructor and the name must still resolve when loading.
			ItemLogic = (IItemLogic) Activator.CreateInstance( Type.GetType( _savedData.ConfigurationType ) );

			ItemLogic.ItemState = this;

			SetBagAfterSerialization(_savedData.ExtraData);
		}

		[DoNotPersist]
		private static XmlSerializer _serializer = new XmlSerializer(typeof(ItemStateSaveData), string.Empty);

		public override void Serialize(XmlWriter writer, SerializationType serializationType)
		{
			Serializer.SerializeObject(_serializer, writer, _savedData);
		}

		public override void Deserialize(StringReader sr, int id, SerializationType serializationType)
		{
			UniqueId = id;
			_savedData = (ItemStateSaveData) Serializer.DeserializeObject(_serializer, sr);
		}
		
		public int NumberOfUsesLeft
		{
			get { return _savedData.UsesLeft; }
			set { _savedData.UsesLeft = value; }
		}


		/// <summary>
		/// Uses the item. The item will automatically remove itself when all its uses are used.
		/// </summary>
		public void Use(IOngoingBattleState battle)
		{
			DebugUtils.Assert( _savedData.UsesLeft > 0, "Trying to use an item without any use left!" );

			// Also guards when the assert does not stop execution, so the count never goes below
			// zero.
			if (_savedData.UsesLeft > 0)
			{

				// The count drops before the logic runs, so the logic sees the uses remaining.
				_savedData.UsesLeft--;

				ItemLogic.Use(battle);

				if (_savedData.UsesLeft == 0)
				{

					GameManager.Instance.RemoveItemFromGlobalInventoryAndRefreshUI( this );

				}

			}
		}

		public int SlotsNeeded
		{
			get
			{
				switch(ItemLogic.EquipSlot)
				{

				case EquipSlot.CharacterOneSlot:
					return 1;

				case EquipSlot.CharacterTwoSlots:
					return 2;

				default:
					return 0;

				}
			}
		}

		/// <summary>
		/// If the item has some influence during combat.
		/// </summary>
		/// <value><c>true</c> if this instance is combat item; otherwise, <c>false</c>.</value>
		public bool IsCombatItem
		{
			// A zero or negative combat modifier does not count as a combat item.
			get { return ItemLogic.PrimaryStatModified == Stat.Combat && ItemLogic.PrimaryStatModifier > 0; }
		}
	}
}
