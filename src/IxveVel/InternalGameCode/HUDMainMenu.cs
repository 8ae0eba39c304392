/*
 * Full-screen main menu built on the dialog base. It shows while GameManager.ShouldShowMainMenuUI
 * is true, and Escape toggles it through GameManager, while closing it calls
 * GameManager.CloseMenu. While open, OnGUI starts the title animation scene and, before the first
 * game starts, a looping intro song. Once it is closed, OnGUI stops the title scene. Each scene
 * start or stop is followed by a coroutine that, one frame later, switches the background camera
 * and calls CoroutineEnd.
 */
using System.Collections.Generic;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
	public class HUDMainMenu : HUDDialogBase
	{
		public const string TitleScreenAnimName = "TitleScreen2";
		private AudioClip _song;
		private AudioSource _audioSource;

		protected override bool IsShown()
		{
			return GameManager.Instance.ShouldShowMainMenuUI;
		}

		protected override bool AutoCloseWhenNotShown()
		{
			return true;
		}

		protected override void OnClose()
		{
			//Set to False, and AdvanceTurnManager will call "EndStoryUpdate" on the next update
			GameManager.Instance.CloseMenu();
		}

		/// <summary>
		/// Removes only the AudioSource component. _song is left set, so OnGUI does not create the
		/// song again.
		/// </summary>
		public void StopAudio()
		{
			if (_audioSource != null)
			{
				_audioSource.Stop();
				Destroy(_audioSource);
				_audioSource = null;
			}
		}

		protected override List<IHotspotState> ZoomToRoom()
		{
			// Null means no zoom, so TryOpenDialog neither waits on zoom transitions nor requests
			// one.
			return null;
		}

		public override Rect WindowOuterRect
		{
			get
			{
				return HUDGeneral.CreateScreenRect(0.0f, 0.0f, 1.0f, 1.0f, 0);
			}
		}

		protected override UntranslatedText ContinueButtonCaption
		{
			get { return Text.Get("BackButtonCaption"); }
		}

		/// <summary>
		/// Together with ShowCloseButton being false, Enter/Space goes to EnterKeyAction instead of
		/// closing the menu.
		/// </summary>
		protected override bool CloseDialogOnEnterOrSpaceKey
		{
			get
			{
				return false;
			}
		}

		private void ProcessMenuKey()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				ToggleMenu();
			}
		}

		private void ToggleMenu()
		{
			// Toggles only when the menu is showing or the menu button would be active, so Escape
			// does nothing during other dialogs or animations.
			if (IsShown() || HUDGeneral.IsMenuButtonActive)
			{
				GameManager.Instance.ToggleMainMenu();
				// If the toggle hid the menu, ClosePopup releases the modal window and calls
				// OnClose.
				if (IsDialogOpen && !IsShown())
				{
					ClosePopup();
				}
			}
		}

		public override void Update()
		{
			using (new StaticProfileTimer("HUDMainMenu_Update"))
			{
				// The menu's own modal window counts toward IsModalWindowOpened, so
				// ShouldShowMainMenuUI keeps Escape working while the menu is up. The base key
				// handling runs afterwards.
				if (!HUDGeneral.IsModalWindowOpened || GameManager.Instance.ShouldShowMainMenuUI)
				{
					ProcessMenuKey();
				}
			}
			base.Update();
		}

		public override bool ShowCloseButton
		{
			get { return false; }
		}

		System.Collections.IEnumerator WaitForAnim()
		{
			yield return new WaitForSeconds(5);
			GameManager.Instance.AnimManager.StopScene();
		}

		void OnTestAnim()
		{
			GameManager.Instance.AnimManager.StartScene("TestAnim");
			StartCoroutine(WaitForAnim());
		}

		void OnDebugOptions()
		{
			gameObject.AddComponent<HUDDebugMenu>();
			ClosePopup();
		}

		System.Collections.IEnumerator AfterSceneLoad()
		{
			yield return 0; // one frame delay... UGH

			// disable the background camera...
			CameraControls.BackgroundCamera.enabled = false;
			InputManagerAndCursor.OnScreenResize(); // fixes weird cursor point
			GameManager.Instance.CoroutineEnd();
		}

		System.Collections.IEnumerator AfterSceneUnload()
		{
			yield return 0; // one frame delay... UGH

			CameraControls.BackgroundCamera.enabled = true;
			Canvas canvas = FindObjectOfType<Canvas>();
			if (canvas != null)
			{
				DebugUtils.LogWarning("Canvas was not deleted, please investigate!");
				DestroyImmediate(canvas.gameObject);
			}
			GameManager.Instance.CoroutineEnd();
		}

		public override void OnGUI()
		{
			// base.OnGUI runs first, so TryOpenDialog has already updated IsDialogOpen for this
			// pass.
			base.OnGUI();
			using (new StaticProfileTimer("HUDMainMenu_OnGUI"))
			{
				if (!IsDialogOpen)
				{
					if (GameManager.Instance.AnimManager.IsAnimPlaying && GameManager.Instance.AnimManager.PlayingAnimName == TitleScreenAnimName)
					{
						GameManager.Instance.AnimManager.StopScene();
						// The coroutine is hosted on GameManager, so its life is tied to that
						// component rather than to this one.
						GameManager.Instance.StartCoroutine(AfterSceneUnload());
					}
				}
				else
				{
					// Starts the title scene whenever no animation is playing, so it restarts if
					// it stops while the menu is open.
					if (!GameManager.Instance.AnimManager.IsAnimPlaying)
					{
						GameManager.Instance.AnimManager.StartScene(TitleScreenAnimName);
						GameManager.Instance.StartCoroutine(AfterSceneLoad());
					}

					// The song is created at most once, and only if no game has started yet.
					if (GameManager.Instance.GameNeverStarted && _song == null)
					{
						_song = Resources.Load("Audio/Music/PixiesWaltz") as AudioClip;
						GameObject go = new UnityEngine.GameObject("IntroSong");
						DontDestroyOnLoad(go);
						_audioSource = go.AddComponent<AudioSource>();
						_audioSource.clip = _song;
						_audioSource.loop = true;
						_audioSource.volume = GeneralConfig.MusicVolume;
						_audioSource.minDistance = 1000;
						_audioSource.Play();
					}
				}
			}
		}
	}
}
