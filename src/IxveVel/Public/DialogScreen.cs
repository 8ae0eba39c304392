using UnityEngine;

namespace IxveVel.Public {

	/// <summary>
	/// Report screens are the only ones GetDialogType reports as Report.
	/// </summary>
	public class ReportDialogScreen : DialogScreen {
		public ReportDialogScreen( UntranslatedText text, params object[] formattingArguments ) : base( text, formattingArguments ) {
			IsReportScene = true;
		}
	}

	/// <summary>
	/// Any non-report screen already reports Cinematic. This flag only matters to code that reads
	/// IsCinematic directly.
	/// </summary>
	public class CinematicDialogScreen : DialogScreen {
		public CinematicDialogScreen( UntranslatedText text, params object[] formattingArguments ) : base( text, formattingArguments ) {
			IsCinematic = true;
		}
	}
	
	public class DialogScreen {
		public enum DialogType {
			Unknown,
			Cinematic,
			Report
		}
		
		public bool ForceStop { get; set; }
		
		public UntranslatedText Text { get; private set; }
		public object[] FormattingArguments { get; private set; }

		public bool IsCinematic = false;
		public bool IsReportScene = false;
		public bool IsNewSkillUnlocked = false;				// mark this scene as "New skill unlocked" so the report will be special
		public bool IsDeathScreen = false;
		public bool IsVeryBadNews = false;

        public bool VeilBackground = true;   // Black veil over the background
		
		public DialogImageInfo LeftImage { get; set; }
		public DialogImageInfo RightImage { get; set; }
		public DialogImageInfo ReportImage { get; set; }	// image in the result card (special dialogs only)
		
		public Texture tokenSkillTexture { get; set; }		// texture of the token gained at the end of a choice scene

		public DialogActionHandler SpecialStartAction { get; set; }
		public DialogActionHandler SpecialEndAction { get; set; }

		/// <summary>
		/// Only IsReportScene decides the type. Unknown is never returned.
		/// </summary>
		public DialogType GetDialogType() {
			return IsReportScene ? DialogType.Report : DialogType.Cinematic;
		}
		
		/// <summary>
		/// Images start non-null so callers can fill them without checks. Arguments are stored
		/// unformatted.
		/// </summary>
		public DialogScreen( UntranslatedText text, params object[] formattingArguments ) {
			LeftImage = new DialogImageInfo();
			RightImage = new DialogImageInfo();
			ReportImage = new DialogImageInfo();
			Text = text;
			FormattingArguments = formattingArguments;
		}
		
		public DialogOption[] Options { get; set; }
		
		/// <summary>
		/// Shows the dialog with a single "Next" option.
		/// </summary>
		public void ShowWithNext() {
			// Replaces any options set before.
			Options = new DialogOption[] { new DialogOption() { Caption = IxveVel.Public.Text.Get("DialogOptionNext") } };
			Show();
		}
		
		/// <summary>
		/// Shows the dialog without adding any options.
		/// </summary>
		public void ShowLastOne() {
			Show();
		}
		
		public void Show() {
			GameState.Instance.QueueStoryDialog( this );
		}
		
		/// <summary>
		/// Uses the state's insert call rather than the queue that Show uses.
		/// </summary>
		public void Insert() {
			GameState.Instance.InsertStoryDialog( this );
		}
	}
}
