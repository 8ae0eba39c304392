/*
 * Runs a step-by-step tutorial as a state machine whose current step is stored as an int in
 * GameState, so the step is kept together with the rest of the stored game data. Every step change
 * goes through AdvanceTutorial, which writes the new step and then rebuilds which tutorial pop-ups
 * are visible. Steps advance in three ways: Update checks game conditions every frame, a click on
 * a pop-up's text box (TutorialBoxClick) moves to the step given by IsMouseClickToNextSequence,
 * and other game code calls the public AdvanceTutorial... helpers. Static properties let UI code
 * ask whether a button or screen is allowed at the current step. The static pop-up counter, shared
 * with TutorialBoxClick, is what IsTutorialBlockingPopupOpened reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using IxveVel.Public;
using IxveVel.InternalGameCode;
using IxveVel.InternalGameCode.Serialization;

namespace IxveVel.Public
{
	public partial class TutorialManager : MonoBehaviour
	{
        /// <summary>
        /// Key under which CurrentTutorialSequence stores its step in GameState; the value is saved
        /// as an int and cast back to TutorialSequence when read.
        /// </summary>
        private const string TUTORIAL_SEQUENCE_TOKEN = "TUTORIAL_SEQUENCE";
		/// <summary>
		/// GameState key backing HasFoundFather.
		/// </summary>
		public const string TUTORIAL_HAS_FOUND_FATHER = "TUTORIAL_HAS_FOUND_FATHER";
		/// <summary>
		/// GameState key backing the setter and tutorial-map getter of ShowFullStatsBar.
		/// </summary>
		public const string TUTORIAL_SHOULD_SHOW_FULL_BAR = "TUTORIAL_SHOW_FULL_BAR";
		
		/// <summary>
		/// Number of tutorial pop-ups currently opened.
		/// We need to keep track of which tutorial pop-up is open to prevent the 
		/// player from gaining access to game elements that might confuse him outside of the tutorial sequence.
		/// </summary>
		public static int _numberOfTutorialPopupsOpened;

		/// <summary>
		/// If first level button was pushed..
		/// </summary>
		public static bool Level1ButtonPushed = false;

		/// <summary>
		/// Smoothness factor
		/// </summary>
		public float _smooth = 2.0f;

		/// <summary>
		/// Target position of the camera. We capture this at the start
		/// of a movement.
		/// </summary>
		private Vector3			_cameraPositionTarget;
		
		/// <summary>
		/// Flag that keeps track if we should be moving or not
		/// </summary>
		private bool			_isMoving;
		
		
		/// <summary>
		/// Gets the singleton instance of the TutorialManager
		/// </summary>
		public static TutorialManager GetInstance()
		{
			// The manager is found by scene object name on every call rather than cached, so each
			// static caller pays for a GameObject.Find.
			GameObject tutorialObjects = GameObject.Find( "TUTORIAL_OBJECTS" );
			
			if ( tutorialObjects != null )
			{
				return tutorialObjects.GetComponent<TutorialManager>();
			}
			
			// Returns null when no TUTORIAL_OBJECTS object exists in the loaded scene, or, from
			// the line above, null again if that object lacks the component.
			return null;
		}

		public static bool HasFoundFather
		{
			// An unset key reads as false, so a fresh game starts with the father not yet found.
			get { return (bool) GameState.Instance.GetData(TUTORIAL_HAS_FOUND_FATHER, false); }
			set { GameState.Instance.StoreData(TUTORIAL_HAS_FOUND_FATHER, value); }
		}

		public static bool CanSelectCharacter(ICharacterState character)
		{
			// Outside the tutorial map, or once the step has reached Tutorial_Select_Sector or
			// later in enum order, every character can be selected.
			if ( !GameManager.Instance.IsTutorialMap || CurrentTutorialSequence >= TutorialSequence.Tutorial_Select_Sector )
			{
				return true;
			}

			// Before that step on the tutorial map, only the character whose logic is a
			// CecaeliaCharacter is selectable, which steers the player toward the
			// Tutorial_Select_Cece condition checked in Update.
			return character.CharacterLogic is CecaeliaCharacter;
		}

		public static bool CanCloseRecruitingScreen
		{
			get
			{
				if ( !GameManager.Instance.IsTutorialMap )
				{
					return true;
				}

				// On the tutorial map the recruiting screen stays open until the step reaches
				// Tutorial_Recruiting5; Update then advances once the screen is closed.
				return CurrentTutorialSequence >= TutorialSequence.Tutorial_Recruiting5;
			}
		}

		private bool IsTavernScreenOpened
		{
			get { return NGUIRecruitScreen.Instance.IsUIOpened; }
		}	

		public static bool ShowFullStatsBar
		{
			// Off the tutorial map the full bar is always shown and the stored flag is ignored; on
			// it, an unset flag reads as false.
			get { return !GameManager.Instance.IsTutorialMap || (bool) GameState.Instance.GetData(TUTORIAL_SHOULD_SHOW_FULL_BAR, false); }
			// The setter stores the flag even off the tutorial map, where the getter never reads
			// it.
			set { GameState.Instance.StoreData(TUTORIAL_SHOULD_SHOW_FULL_BAR, value); }
		}

		public static bool ShouldLoadDice
		{
			// Dice load only on the tutorial map and only until the tutorial boss battle has been
			// played.
			get { return GameManager.Instance.IsTutorialMap && !Map0StoryEnding.TutorialBossBattlePlayed; }
		}
		
		public static bool WithdrawButtonEnabled
		{
			// Because && binds tighter than ||, this is true off the tutorial map, or on it when
			// the step is Tutorial_Recruiting4 or later and the boss battle has not been played.
			get { return !GameManager.Instance.IsTutorialMap || CurrentTutorialSequence >= TutorialSequence.Tutorial_Recruiting4 && !Map0StoryEnding.TutorialBossBattlePlayed; }
		}

		public static bool CanPressRecruitDuringTutorial
		{
			get
			{
				// Unlike most checks here this one does not test the map; it relies only on the
				// step's position in enum order.
				if ( CurrentTutorialSequence >= TutorialSequence.Tutorial_Recruiting3 )
				{
					return true;
				}
				return false;
			}
		}
		
		public static bool EndOfTurnButtonEnabled
		{
			get
			{
				// The step-by-step checks below and the final range check together allow the
				// end-turn button at the listed steps and at every step ordered at or after
				// Tutorial_Recruiting5; any other step returns false.
				if ( CurrentTutorialSequence == TutorialSequence.Toturial_Not_Started )
				{
					return true;
				}

				if ( CurrentTutorialSequence == TutorialSequence.Tutorial_End_Turn1 )
				{
					return true;
				}

				if ( CurrentTutorialSequence == TutorialSequence.Tutorial_End_Turn2 )
				{
					return true;
				}

				if ( CurrentTutorialSequence == TutorialSequence.Tutorial_End_Turn3 )
				{
					return true;
				}

				if ( CurrentTutorialSequence == TutorialSequence.Tutorial_EndTurn4 )
				{
					return true;
				}

				if ( CurrentTutorialSequence == TutorialSequence.Tutorial_Break3_Until_Tavern )
				{
					return true;
				}

				if ( CurrentTutorialSequence == TutorialSequence.Tutorial_Break4_Until_Fortify )
				{
					return true;
				}

				if ( CurrentTutorialSequence == TutorialSequence.Tutorial_Fortify4 )
				{
					return true;
				}

				if ( CurrentTutorialSequence == TutorialSequence.Tutorial_Break5 )
				{
					return true;
				}

				if ( CurrentTutorialSequence == TutorialSequence.Tutorial_Recruiting5 )
				{
					return true;
				}

				if (CurrentTutorialSequence == TutorialSequence.Tutorial_Map01_Rally_04)
				{
					return true;
				}
				
				// Covers every step from Tutorial_Recruiting5 onward, so the two equality checks
				// for Tutorial_Recruiting5 and Tutorial_Map01_Rally_04 already give the same
				// answer when those steps are ordered after it.
				if ( CurrentTutorialSequence >= TutorialSequence.Tutorial_Recruiting5 )
				{
					return true;
				}
				
				return false;
			}
		}
		
		private static TutorialSequence CurrentTutorialSequence
		{
			get
			{
				// On any map other than the tutorial map and Map01 the stored value is ignored and
				// the tutorial reads as ended, so every gate above behaves as it does at the end
				// of the tutorial.
				if ( !GameState.Instance.IsTutorialMap && !GameState.Instance.IsMap01 )
				{
					return TutorialSequence.Seq999_TutorialEnded;
				}
				// A missing entry defaults to 0, which is cast to whichever TutorialSequence
				// member has that value.
				return (TutorialSequence) (int) GameState.Instance.GetData(TUTORIAL_SEQUENCE_TOKEN, 0);
			}
			// Setting the step only writes GameState; pop-ups are refreshed only when the write
			// goes through AdvanceTutorial.
			set { GameState.Instance.StoreData(TUTORIAL_SEQUENCE_TOKEN, (int) value); }
		}

		public static bool IsTutorialBlockingPopupOpened
		{
			get
			{
				if ( !GameState.Instance.IsTutorialMap && !GameState.Instance.IsMap01 )
				{
					return false;
				}
				// The count is raised in TutorialBoxClick.Start and lowered in
				// TutorialBoxClick.OnDestroy, so it tracks how many clickable tutorial boxes are
				// currently alive.
				return (_numberOfTutorialPopupsOpened > 0);
			}
		}

		public static void AdvanceTutorial(TutorialSequence sequence)
		{
			// The step must be stored before UpdateActiveObjects runs, because that method and
			// ActivateCurrentTutorialGameObject both read CurrentTutorialSequence back to choose
			// the pop-up and its click target.
			CurrentTutorialSequence = sequence;
			
			DebugUtils.LogInfo("ADVANCING TUTORIAL: {0}", sequence);

			UpdateActiveObjects();
		}

		public static GameObject FindTutorialGameObject( string name )
		{
			foreach ( var gameObject in FindTutorialGameObjects() )
			{

				// Match is ordinal and case-insensitive; the first hit in FindTutorialGameObjects
				// order wins: text root, battle panel, dashboard, then recruit screen.
				if ( string.Compare( gameObject.name, name, StringComparison.OrdinalIgnoreCase ) == 0 )
				{
					return gameObject;
				}

			}
			// Null when no pop-up under any of the four roots has that name.
			return null;

		}

		/// <summary>
		/// Lazy iterator over only the direct children of four HUD containers; deeper descendants
		/// are not returned.
		/// </summary>
		public static IEnumerable<GameObject> FindTutorialGameObjects()
		{
			foreach ( Transform childTransform in HUDGeneral.TextTutoRoot.transform )
			{
				yield return childTransform.gameObject;
			}

			// The three Find paths are relative to each HUD root, so renaming TutorialPanel,
			// PopUpTuto or ClipPanel in the scene changes which pop-ups are reached.
			foreach ( Transform childTransform in HUDGeneral.BattleScreenGameObject.transform.Find( "TutorialPanel" ) )
			{

				yield return childTransform.gameObject;

			}

			foreach ( Transform childTransform in HUDGeneral.HUDDashboardGameObject.transform.Find( "PopUpTuto" ) )
			{

				yield return childTransform.gameObject;

			}

			foreach ( Transform childTransform in HUDGeneral.RecruitScreenGameObject.transform.Find( "ClipPanel/PopUpTuto" ) )
			{

				yield return childTransform.gameObject;

			}

		}

		public static void DeactivateAllTutorialGameObjects()
		{

			// Resets every pop-up to a hidden state before one is shown, removing any
			// camera-follow anchor and click handler added by an earlier activation.
			foreach ( var gameObject in FindTutorialGameObjects() )
			{

				var followTarget = gameObject.GetComponent<UIFollowTarget>();

				if ( followTarget != null )
				{

					// DestroyImmediate removes the component at once, so the check in
					// ActivateCurrentTutorialGameObject later in the same call sees it gone and
					// can add a fresh one.
					GameObject.DestroyImmediate( followTarget );

				}

				var tutorialBox = gameObject.GetComponentInChildren<TutorialBoxClick>();

				if ( tutorialBox != null )
				{

					// Destroying the click box fires its OnDestroy, which closes the modal window
					// and lowers the open pop-up count.
					GameObject.DestroyImmediate( tutorialBox );

				}

				gameObject.SetActive( false );

			}

		}


		private static void UpdateActiveObjects()
		{
			// Hiding everything first ensures that at most one pop-up chosen by this switch is
			// left visible.
			DeactivateAllTutorialGameObjects();
			
			// Steps with no case, such as the Break steps or Tutorial_Recruiting5's successor
			// Tutorial_Break4_Until_Fortify, leave every pop-up hidden.
			switch ( CurrentTutorialSequence )
			{
				case TutorialSequence.Tutorial_Select_Cece:
					ActivateCurrentTutorialGameObject( "Tutorial_Select_01" );
					break;
				
				case TutorialSequence.Tutorial_Select_Sector:
					ActivateCurrentTutorialGameObject( "Tutorial_Select_02" );
					break;
				
				case TutorialSequence.Tutorial_End_Turn1:
					ActivateCurrentTutorialGameObject( "Tutorial_Select_03" );
					break;

				case TutorialSequence.Tutorial_FirstCombat1:
					ActivateCurrentTutorialGameObject( "Tutorial_Combat_01" );
					break;

				case TutorialSequence.Tutorial_FirstCombat2:
					ActivateCurrentTutorialGameObject( "Tutorial_Combat_02" );
					break;

				case TutorialSequence.Tutorial_FirstCombat3:
					ActivateCurrentTutorialGameObject( "Tutorial_Combat_03" );
					break;

				case TutorialSequence.Tutorial_FirstCombat4:
					ActivateCurrentTutorialGameObject( "Tutorial_Combat_04" );
					break;

				case TutorialSequence.Tutorial_FirstCombat5:
					ActivateCurrentTutorialGameObject( "Tutorial_Combat_05" );
					break;

				case TutorialSequence.Tutorial_Pressure1:
					ActivateCurrentTutorialGameObject( "Tutorial_Pressure_01" );
					break;

				case TutorialSequence.Tutorial_Pressure3:
					ActivateCurrentTutorialGameObject( "Tutorial_Pressure_03" );
					break;

				case TutorialSequence.Tutorial_SecondCombat1:
					ActivateCurrentTutorialGameObject( "Tutorial_Blocker_01" );
					break;

				case TutorialSequence.Tutorial_SecondCombat2:
					ActivateCurrentTutorialGameObject( "Tutorial_Blocker_02" );
					break;

				case TutorialSequence.Tutorial_SecondCombat3:
					ActivateCurrentTutorialGameObject( "Tutorial_Blocker_03" );
					break;

				case TutorialSequence.Tutorial_Fortify1:
					ActivateCurrentTutorialGameObject( "Tutorial_Fortifications_01" );
					break;
				case TutorialSequence.Tutorial_Fortify2:
					ActivateCurrentTutorialGameObject( "Tutorial_Fortifications_02" );
					break;
				case TutorialSequence.Tutorial_Fortify3:
					ActivateCurrentTutorialGameObject( "Tutorial_Fortifications_03" );
					break;

				case TutorialSequence.Tutorial_Fortify4:
					ActivateCurrentTutorialGameObject( "Tutorial_Fortifications_04" );
					break;

				case TutorialSequence.Tutorial_Healing1:
					ActivateCurrentTutorialGameObject( "Tutorial_Healing_01" );
					break;

				case TutorialSequence.Tutorial_Healing2:
					ActivateCurrentTutorialGameObject( "Tutorial_Healing_02" );
					break;
				
				case TutorialSequence.Tutorial_Healing4:
					ActivateCurrentTutorialGameObject( "Tutorial_Healing_04" );
					break;
				
				case TutorialSequence.Tutorial_Healing5:
					ActivateCurrentTutorialGameObject( "Tutorial_Healing_05" );
					break;

				case TutorialSequence.Tutorial_EndTurn4:
					// Tutorial_EndTurn4 reuses the sixth healing pop-up rather than a pop-up with
					// its own name.
					ActivateCurrentTutorialGameObject( "Tutorial_Healing_06" );
					break;

				case TutorialSequence.Tutorial_Recruiting1:
					ActivateCurrentTutorialGameObject( "Tutorial_Recruiting_01" );
					break;

				case TutorialSequence.Tutorial_Recruiting2:
					ActivateCurrentTutorialGameObject( "Tutorial_Recruiting_02" );
					break;

				case TutorialSequence.Tutorial_Recruiting3:
					ActivateCurrentTutorialGameObject( "Tutorial_Recruiting_03" );
					break;

				case TutorialSequence.Tutorial_Recruiting4:
					ActivateCurrentTutorialGameObject( "Tutorial_Recruiting_04" );
					break;

				case TutorialSequence.Tutorial_Recruiting5:
					ActivateCurrentTutorialGameObject( "Tutorial_Recruiting_05" );
					break;

				case TutorialSequence.Tutorial_Map01_Intro_01:
					ActivateCurrentTutorialGameObject("Tutorial_Map01_Intro_01");
					break;
				case TutorialSequence.Tutorial_Map01_Intro_02:
					ActivateCurrentTutorialGameObject("Tutorial_Map01_Intro_02");
					break;
				
				case TutorialSequence.Tutorial_Map01_Rally_01:
					ActivateCurrentTutorialGameObject("Tutorial_Map01_Rally_01");
					break;
				case TutorialSequence.Tutorial_Map01_Rally_02:
					ActivateCurrentTutorialGameObject("Tutorial_Map01_Rally_02");
					break;
				case TutorialSequence.Tutorial_Map01_Rally_03:
					ActivateCurrentTutorialGameObject("Tutorial_Map01_Rally_03");
					break;
				case TutorialSequence.Tutorial_Map01_Rally_04:
					ActivateCurrentTutorialGameObject("Tutorial_Map01_Rally_04");
					break;
				
				case TutorialSequence.Tutorial_Map01_Food_01:
					ActivateCurrentTutorialGameObject("Tutorial_Map01_Food_01");
					break;
				
				case TutorialSequence.Tutorial_Map01_Leadership_01:
					ActivateCurrentTutorialGameObject("Tutorial_Map01_Leadership_01");
					break;
				
				case TutorialSequence.Tutorial_Map01_Scraps_01:
					ActivateCurrentTutorialGameObject("Tutorial_Map01_Scraps_01");
					break;
			}
		}

		private static void ActivateCurrentTutorialGameObject(string name)
		{
			// The name is the pop-up's name under the HUD roots and also the name of its anchor
			// object under TUTORIAL_OBJECTS in the scene.
			var tutorialObject = FindTutorialGameObject( name );

			var mainObj = GetInstance();

			// Clears any earlier camera pan, so the camera only moves if this pop-up sets a new
			// target below.
			mainObj._isMoving = false;

			if ( tutorialObject.GetComponent<UIFollowTarget>() == null )
			{

				// Pop-ups with a matching anchor object in the scene are pinned to it on screen
				// through UIFollowTarget; pop-ups without one stay where they are.
				var mapObject = GameObject.Find( string.Format( "TUTORIAL_OBJECTS/{0}", name ) );

				if ( mapObject != null )
				{

					var followTarget = tutorialObject.AddComponent<UIFollowTarget>();

					followTarget.target = mapObject.transform;

					var followTransform = followTarget.transform;

					// followTarget sits on the pop-up itself, so this is the pop-up's name;
					// Tutorial_Map01_Rally_03 still follows its anchor but does not pan the
					// camera.
					if ( followTransform.name != "Tutorial_Map01_Rally_03" )
					{
						// Update eases the camera toward this position through
						// LerpCameraTowardsPoint while _isMoving is true.
						mainObj._cameraPositionTarget = mapObject.transform.position;
						mainObj._isMoving = true;
					}
					


				}

			}


			// Toturial_Not_Started is returned as the marker for steps that are not advanced by
			// clicking the pop-up.
			TutorialSequence nextSequence = IsMouseClickToNextSequence(CurrentTutorialSequence);
			if ( nextSequence != TutorialSequence.Toturial_Not_Started )
			{

				// The click handler goes on the pop-up's TextBox child, so only a press on that
				// box advances the step.
				Transform textBox = tutorialObject.transform.Find("TextBox");

				if ( textBox == null )
				{

					DebugUtils.LogError("Cannot find 'TextBox' object in tutorial box!");

				}
				else
				{

					if ( textBox.gameObject.GetComponent<TutorialBoxClick>() == null )
					{

						// Adding the component runs its Start, which opens a modal window and
						// counts the pop-up as open.
						TutorialBoxClick tutorialBox = textBox.gameObject.AddComponent<TutorialBoxClick>();

						tutorialBox.NextSequence = nextSequence;

					}

				}
			}

			// Activated last, after its anchor and click handler are in place.
			tutorialObject.SetActive( true );
		}

		private void Start()
		{
			// Shows the pop-up for the stored step when the scene loads, so a restored step
			// appears without a new AdvanceTutorial call.
			UpdateActiveObjects();
		}

		private bool IsCharacterPerformingTask( Type characterType, Type taskType )
		{
			// The cast assumes the character found for that type is a CharacterStateInternal.
			var characterState = (CharacterStateInternal) GameManager.Instance.FindCharacterByType( characterType );

			// A character with no location is treated as doing no task.
			if ( characterState.Location != null )
			{

				var location = ((HotspotInternal) characterState.Location);

				var mapTask = location.GetTaskForCharacter( characterState );
				
				// Compares exact runtime types, so a subclass of taskType does not count as a
				// match.
				if ( mapTask != null && mapTask.GetType() == taskType )
				{

					return true;

				}

			}

			return false;
		}

		private bool IsAnyCharacterPerformingTask(Type taskType)
		{
			// False for an empty people list.
			foreach ( ICharacterState characterState in GameManager.Instance.GetPeopleList() )
			{
				if ( IsCharacterPerformingTask( characterState.CharacterLogic.GetType(), taskType ) )
				{
					return true;
				}
			}

			return false;
		}

		private bool AreAllCharactersPerformingTask(Type taskType)
		{
			// True for an empty people list, because no character fails the check.
			foreach ( ICharacterState characterState in GameManager.Instance.GetPeopleList() )
			{
				if ( !IsCharacterPerformingTask( characterState.CharacterLogic.GetType(), taskType ) )
				{
					return false;
				}
			}

			return true;
		}

		private bool IsSectorTaken(string name)
		{
			GameObject gameObject = GameObject.Find( name );

			if ( gameObject == null )
			{

				DebugUtils.LogError( "Could not find sector named '{0}'", name );

				return false;

			}

			SectorInternal sector = gameObject.GetComponent<SectorInternal>();

			if ( sector == null )
			{

				DebugUtils.LogError ( "Object '{0}' has no SectorInternal component", name );

				return false;

			}
			
			// A sector counts as taken only when its main hotspot is Secured; a missing object or
			// component logs an error and reads as not taken.
			return sector.MainHotspot.State == HotspotState.Secured;
		}


		private bool IsCharacterInSector(string name, ICharacterState character)
		{
			GameObject gameObject = GameObject.Find( name );

			if ( gameObject == null )
			{

				DebugUtils.LogError( "Could not find sector named '{0}'", name );

				return false;

			}

			SectorInternal sector = gameObject.GetComponent<SectorInternal>();

			foreach ( var characterState in sector.MainHotspot.GetAllCharacters() )
			{

				// Compares by reference, so the character must be the same state object held by
				// the hotspot.
				if ( characterState == character )
				{

					return true;

				}

			}

			return false;
		}

		private bool AreAllCharactersInSector(string name)
		{
			// Every character in the people list must be found at that sector's main hotspot; an
			// empty list returns true.
			foreach ( ICharacterState characterState in GameManager.Instance.GetPeopleList() )
			{
				
				if ( !IsCharacterInSector( name, characterState ) )
				{
					return false;
				}
				
			}

			return true;
		}

		/// <summary>
		/// Does the character exist.
		/// </summary>
		private bool DoesCharacterExist(Type characterType)
		{
			foreach ( var character in GameManager.Instance.GetPeopleList() )
			{

				// Exact type match on the character logic, so a subclass of characterType is not
				// found.
				if ( character.CharacterLogic.GetType() == characterType )
				{

					return true;

				}

			}

			return false;
		}

		private bool IsCharacterSelected(Type characterType)
		{
			// Checks only characters currently selected in the token selector, not every character
			// in the game.
			foreach ( var character in CharacterTokenSelector.Instance.GetSelectedICharacters() )
			{
				if ( character.CharacterLogic.GetType() == characterType )
				{
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Maps a step to the step that a click on its pop-up advances to; Tutorial_Pressure1 jumps
		/// straight to Tutorial_Pressure3 and Tutorial_Healing2 to Tutorial_Healing4.
		/// </summary>
		private static TutorialSequence IsMouseClickToNextSequence( TutorialSequence sequence )
		{
			switch ( sequence )
			{
				case TutorialSequence.Tutorial_FirstCombat1:
					return TutorialSequence.Tutorial_FirstCombat2;

				case TutorialSequence.Tutorial_FirstCombat2:
					return TutorialSequence.Tutorial_FirstCombat3;

				case TutorialSequence.Tutorial_FirstCombat3:
					return TutorialSequence.Tutorial_FirstCombat4;

				case TutorialSequence.Tutorial_FirstCombat4:
					return TutorialSequence.Tutorial_FirstCombat5;

				case TutorialSequence.Tutorial_FirstCombat5:
					return TutorialSequence.Tutorial_Break1;

				case TutorialSequence.Tutorial_Pressure1:
					return TutorialSequence.Tutorial_Pressure3;

				case TutorialSequence.Tutorial_SecondCombat1:
					return TutorialSequence.Tutorial_SecondCombat2;

				case TutorialSequence.Tutorial_SecondCombat2:
					return TutorialSequence.Tutorial_SecondCombat3;
				
				
				//Tutorial Map_01
				case TutorialSequence.Tutorial_Map01_Rally_01:
					return TutorialSequence.Tutorial_Map01_Rally_02;
				
				case TutorialSequence.Tutorial_Map01_Rally_03:
					return TutorialSequence.Tutorial_Map01_Rally_04;
				
				
				case TutorialSequence.Tutorial_Fortify1:
					return TutorialSequence.Tutorial_Fortify2;

				case TutorialSequence.Tutorial_Fortify3:
					return TutorialSequence.Tutorial_Fortify4;

				case TutorialSequence.Tutorial_Healing1:
					return TutorialSequence.Tutorial_Healing2;

				case TutorialSequence.Tutorial_Healing2:
					return TutorialSequence.Tutorial_Healing4;
				
				case TutorialSequence.Tutorial_Recruiting1:
					return TutorialSequence.Tutorial_Recruiting2;
					
				case TutorialSequence.Tutorial_Recruiting3:
					return TutorialSequence.Tutorial_Recruiting4;
					
				// Steps not listed are advanced by Update or by outside calls instead of by a
				// click.
				default:
					return TutorialSequence.Toturial_Not_Started;
			}

		}
		
		private void Update()
		{
			// A level-1 press recorded before Tutorial_Recruiting4 is cleared while at
			// Tutorial_Recruiting3, so only a press made at Tutorial_Recruiting4 can satisfy that
			// step's check.
			if ( Level1ButtonPushed && CurrentTutorialSequence == TutorialSequence.Tutorial_Recruiting3 )
			{
				Level1ButtonPushed = false;
				
			}
			
			// Checks the current step's exit condition every frame; for example, at
			// Tutorial_Select_Cece the step moves to Tutorial_Select_Sector on the first frame
			// CecaeliaCharacter is among the selected characters.
			switch( CurrentTutorialSequence )
			{
				case TutorialSequence.Tutorial_Select_Cece:
					if ( IsCharacterSelected( typeof( CecaeliaCharacter ) ) )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_Select_Sector);
					}
					break;
					
				case TutorialSequence.Tutorial_Select_Sector:
					if ( IsCharacterPerformingTask( typeof( CecaeliaCharacter ), typeof( AttackMapTask ) ) )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_End_Turn1);
					}
					break;
		
				case TutorialSequence.Tutorial_End_Turn1:
					if ( GameManager.Instance.CurrentTurnPhase == TurnPhase.ManageBattles && IsCharacterPerformingTask( typeof( CecaeliaCharacter ), typeof( AttackMapTask ) ) )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_FirstCombat1);
					}
					break;
				
				case TutorialSequence.Tutorial_Pressure3:
					if ( AreAllCharactersPerformingTask( typeof( AttackMapTask ) ) )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_End_Turn2);
					}
					break;

				case TutorialSequence.Tutorial_End_Turn2:
					if (GameManager.Instance.CurrentTurnPhase == TurnPhase.ManageBattles )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_SecondCombat1);
					}
					break;
				
				case TutorialSequence.Tutorial_End_Turn3:
					// Any phase other than PlayerActions ends this step, so leaving the action
					// phase by any route advances it.
					if ( GameManager.Instance.CurrentTurnPhase != TurnPhase.PlayerActions )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_ThirdCombat );
					}
					break;
					
				case TutorialSequence.Tutorial_Healing4:
					if ( IsCharacterSelected( typeof( MereganCharacter ) ) )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_Healing5 );
					}
					break;
					
				case TutorialSequence.Tutorial_Healing5:
					if ( IsCharacterPerformingTask( typeof( MereganCharacter ), typeof( MedicMapTask ) ) )
					{
						AdvanceTutorial( TutorialSequence.Tutorial_EndTurn4);
					}
					break;
					
				case TutorialSequence.Tutorial_EndTurn4:
					// Returns to Tutorial_Healing4 when a new action phase starts and Meregan is
					// not healing, looping the healing steps until TryTriggerAfterHealingDialog
					// moves on to Tutorial_Break3_Until_Tavern.
					if ( GameManager.Instance.CurrentTurnPhase == TurnPhase.PlayerActions && !IsCharacterPerformingTask( typeof( MereganCharacter ), typeof( MedicMapTask ) )  )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_Healing4 );
					}
					break;
					
				
				case TutorialSequence.Tutorial_Recruiting2:
					if ( IsTavernScreenOpened )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_Recruiting3 );
					}
					break;
					
				case TutorialSequence.Tutorial_Recruiting4:
					// Level1ButtonPushed is set outside this class; with the tavern open it moves
					// to Tutorial_Recruiting5.
					if ( IsTavernScreenOpened && Level1ButtonPushed )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_Recruiting5 );
					}
					break;
					
				case TutorialSequence.Tutorial_Recruiting5:
					if ( !IsTavernScreenOpened )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_Break4_Until_Fortify );
					}
					break;
					
				case TutorialSequence.Tutorial_Fortify2:
					if ( IsCharacterPerformingTask( typeof( MicahCharacter ), typeof( FortifyMapTask ) ) || IsCharacterPerformingTask( typeof( LeoricCharacter ), typeof( FortifyMapTask ) ) )
					{
						
						AdvanceTutorial( TutorialSequence.Tutorial_Fortify3 );
					}
					break;
					
				case TutorialSequence.Tutorial_Fortify4:
					if ( GameManager.Instance.CurrentTurnPhase != TurnPhase.PlayerActions )
					{
						
						// Leaving the action phase at the last fortify step ends the tutorial.
						AdvanceTutorial( TutorialSequence.Seq999_TutorialEnded );
					}
					break;
				
				case TutorialSequence.Tutorial_Map01_Rally_02:
					// Either Cecaelia or Uriel rallying a sector with leadership satisfies this
					// step.
					if (IsCharacterPerformingTask(typeof(CecaeliaCharacter),typeof(GainSectorWithLeadershipMapTask)) || 
						IsCharacterPerformingTask(typeof(UrielCharacter),typeof(GainSectorWithLeadershipMapTask)))
					{
						
						AdvanceTutorial(TutorialSequence.Tutorial_Map01_Rally_03);
					}
					break;

				case TutorialSequence.Tutorial_Map01_Rally_04:
					if (GameManager.Instance.CurrentTurnPhase != TurnPhase.PlayerActions)
					{
						
						AdvanceTutorial(TutorialSequence.Seq999_TutorialEnded);
					}
					break;
			}
			
			// Panning continues on every frame until a later pop-up activation clears _isMoving.
			if ( _isMoving )
			{
				
				LerpCameraTowardsPoint();
				
			}		
		}
		
		private void LerpCameraTowardsPoint()
		{
			// Moves a fixed fraction of the remaining distance each frame: with _smooth at 2 and a
			// 60 fps frame of about 0.0167 s, the fraction is about 0.033, so the camera slows as
			// it nears the target and never lands on it exactly.
			GameManager.Instance.CameraPosition = Vector3.Lerp( GameManager.Instance.CameraPosition, _cameraPositionTarget, _smooth * Time.deltaTime );
		}

		public static void AdvanceTutorialForMap0Fortify()
		{
			// Expects to be called only while waiting for fortification at
			// Tutorial_Break4_Until_Fortify.
			DebugUtils.Assert( CurrentTutorialSequence == TutorialSequence.Tutorial_Break4_Until_Fortify, "Unexpected current tutorial sequence!" );
			
			AdvanceTutorial(TutorialSequence.Tutorial_Fortify1);
		}
		
		public static void AdvanceTutorialAfterFirstStory()
		{
			// Expects the step to be Tutorial_Break1, which a click on the Tutorial_FirstCombat5
			// pop-up leads to.
			DebugUtils.Assert( CurrentTutorialSequence == TutorialSequence.Tutorial_Break1, "Unexpected current tutorial sequence!" );
			
			AdvanceTutorial(TutorialSequence.Tutorial_Pressure1);
		}
		
		public static bool TryTriggerAfterHealingDialog()
		{
			// Returns true only when it has ended the healing loop, so the caller can tell whether
			// its dialog triggered the step change.
			if ( CurrentTutorialSequence == TutorialSequence.Tutorial_EndTurn4 )
			{
				
				AdvanceTutorial( TutorialSequence.Tutorial_Break3_Until_Tavern );
				
				return true;
			}

			return false;
		}
		
		public static void AdvanceTutorialAfterCombatWin()
		{
			// Only a win at Tutorial_SecondCombat3 advances; wins at other steps leave the
			// tutorial as it is.
			if ( CurrentTutorialSequence == TutorialSequence.Tutorial_SecondCombat3 )
			{
				AdvanceTutorial(TutorialSequence.Tutorial_Break2);
			}
		}

		/// <summary>
		/// These helpers advance without checking the current step.
		/// </summary>
		public static void AdvanceTutorialAfterBreak2()
		{
			AdvanceTutorial(TutorialSequence.Tutorial_Fortify1);
		}

		public static void AdvanceTutorialForHealing()
		{
			AdvanceTutorial(TutorialSequence.Tutorial_Healing1);
		}
		
		public static void AdvanceTutorialForRecruiting()
		{
			AdvanceTutorial(TutorialSequence.Tutorial_Recruiting1);
		}
		
		public static void AdvanceTutorialForMap1Rally()
		{
			AdvanceTutorial(TutorialSequence.Tutorial_Map01_Rally_01);
		}

		public static void SanityCheckAdvanceTutorialAfterRecruiting()
		{
			// Moves forward only when the step is ordered before Tutorial_Recruiting4; a later
			// step is left as it is.
			if ( CurrentTutorialSequence < TutorialSequence.Tutorial_Recruiting4 )
			{

				AdvanceTutorial(TutorialSequence.Tutorial_Break4_Until_Fortify);

			}
		}
	}

	/// <summary>
	/// Click handler added at runtime to a pop-up's TextBox; while it exists it holds a modal
	/// window open and is counted as an open tutorial pop-up.
	/// </summary>
	public class TutorialBoxClick : MonoBehaviour
	{
		public TutorialSequence NextSequence;

		public void Start()
		{
			// Paired with CloseModalWindow in OnDestroy, so each instance that started holds the
			// modal state open for as long as it exists.
			HUDGeneral.OpenModalWindow( "TutorialBoxClick::Start" );
			
			TutorialManager._numberOfTutorialPopupsOpened++;
		}

		public void OnPress(bool isPressed)
		{
			// Advancing first rebuilds the pop-ups for the next step before this handler removes
			// itself.
			TutorialManager.AdvanceTutorial(NextSequence);
			
			// Destroying the handler runs OnDestroy, which releases the modal window and lowers
			// the pop-up count.
			DestroyImmediate(this);
		}

		public void OnDestroy()
		{
			HUDGeneral.CloseModalWindow( "TutorialBoxClick::OnDestroy" );
			
			// Paired with the increment in Start, which keeps IsTutorialBlockingPopupOpened tied
			// to how many handlers currently exist.
			TutorialManager._numberOfTutorialPopupsOpened--;
		}
	}

}
