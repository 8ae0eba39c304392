/*
 * When its hotspot is Secured, creates a Uriel character and plays a dialog in which Micah speaks
 * with Uriel. Then either Meregan and Cecaelia, or Cecaelia and Leoric, speak with Uriel. The
 * scene ends with a report showing the new character's face. The character is then placed on the
 * hotspot and 50 Scraps are added, both inside the unfog-and-zoom scope.
 */
using IxveVel.Public;
using IxveVel.InternalGameCode;

public class Map06StoryEldrich : BaseTrigger
{
    public override void OnStateChange(HotspotState oldState, HotspotState newState)
    {
		if( newState != HotspotState.Secured )
			return ;
		
		if( this.AlreadyPlayed() )
			return ;

        // Created before the scope so that it exists for the face texture and for AddPerson.
        ICharacterState character = GameState.Instance.CreateCharacter( new UrielCharacter() );

		using( new UnfogSectorAndZoomScope( GetHotspot() ) )
		{		
			CinematicDialogScreen screen;
			
			new CinematicDialogScreen( Text.Get("Map06StoryEldrich010") ).ShowWithNext();
			new CinematicDialogScreen( Text.Get("Map06StoryEldrich020" ) ) { LeftImage = typeof(MicahCharacter) }.ShowWithNext();
			
			screen = new CinematicDialogScreen( Text.Get("Map06StoryEldrich030" ) ) { LeftImage = typeof(MicahCharacter), RightImage = typeof(UrielCharacter) };
			screen.LeftImage.GrayedOut = true;
			screen.ShowWithNext();
			
			// The roster lookup is repeated before each of the next four lines. When Meregan is
			// found, the 085/095/105/115 texts are used; otherwise the 040/050/060/070 texts are
			// used. The two variants stay parallel line for line.
			if( GameState.Instance.FindCharacterByType( typeof(MereganCharacter) ) != null )
			{
				screen = new CinematicDialogScreen( Text.Get("Map06StoryEldrich085" ) ) { LeftImage = typeof(MereganCharacter), RightImage = typeof(UrielCharacter) };
				screen.RightImage.GrayedOut = true;
				screen.ShowWithNext();
			}
			else
			{
				screen = new CinematicDialogScreen( Text.Get("Map06StoryEldrich040" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(UrielCharacter) };
				screen.RightImage.GrayedOut = true;
				screen.ShowWithNext();
			}
			
			if( GameState.Instance.FindCharacterByType( typeof(MereganCharacter) ) != null )
			{
				screen = new CinematicDialogScreen( Text.Get("Map06StoryEldrich095" ) ) { LeftImage = typeof(MereganCharacter), RightImage = typeof(UrielCharacter) };
				screen.LeftImage.GrayedOut = true;
				screen.ShowWithNext();
			}
			else
			{
				screen = new CinematicDialogScreen( Text.Get("Map06StoryEldrich050" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(UrielCharacter) };
				screen.LeftImage.GrayedOut = true;
				screen.ShowWithNext();
			}
			
			if( GameState.Instance.FindCharacterByType( typeof(MereganCharacter) ) != null )
			{
				screen = new CinematicDialogScreen( Text.Get("Map06StoryEldrich105" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(UrielCharacter) };
				screen.RightImage.GrayedOut = true;
				screen.ShowWithNext();
			}
			else
			{
				screen = new CinematicDialogScreen( Text.Get("Map06StoryEldrich060" ) ) { LeftImage = typeof(LeoricCharacter), RightImage = typeof(UrielCharacter) };
				screen.RightImage.GrayedOut = true;
				screen.ShowWithNext();
			}
			
			if( GameState.Instance.FindCharacterByType( typeof(MereganCharacter) ) != null )
			{
				screen = new CinematicDialogScreen( Text.Get("Map06StoryEldrich115" ) ) { LeftImage = typeof(CecaeliaCharacter), RightImage = typeof(UrielCharacter) };
				screen.LeftImage.GrayedOut = true;
				screen.ShowWithNext();
			}
			else
			{
				screen = new CinematicDialogScreen( Text.Get("Map06StoryEldrich070" ) ) { LeftImage = typeof(LeoricCharacter), RightImage = typeof(UrielCharacter) };
				screen.LeftImage.GrayedOut = true;
				screen.ShowWithNext();
			}
			
			// Unlike the other reports, this one shows the created character's FaceTexture through
			// LeftImage instead of a token image path.
			new ReportDialogScreen( Text.Get("Map06StoryEldrich080" ) ){ LeftImage = character.FaceTexture, ForceStop = true }.ShowLastOne();
			
			// The 8 is passed through as given; the +50 Scraps is applied after placement.
			GameState.Instance.AddPerson( character, GetHotspot(), 8 );
			GameState.Instance.ModifyCurrentScraps( +50 );
		}
        
        return ;
    }
}
