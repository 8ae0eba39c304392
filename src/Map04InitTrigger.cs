using IxveVel.Public;

/// <summary>
/// <para>
/// Ens crea recursos extra de la partida i un sector fixe amb el mecano. 
/// </para>
/// <para>
/// Aquest trigger es mostra sempre al principi del joc.
/// </para>
/// </summary>
public class Map04InitTrigger : BaseTrigger
{
    /// <summary>
    /// Aquest token es posa a tots els mecanics a la partida del mapa 4 per poder
    /// saber quins han estat creats aqui
    /// </summary>
    public const string MAP4_MECH_TOKEN = "IS_MAP4_MECH";

    /// <summary>
    /// Ens fem servir aquest token perquè quan estem al mapa del vellet només
    /// curem el mecanic adequat, si no triem l'estavella que ens curi a tots
    /// abans i es posi a Idle. Ja que quan estem amb el vellet no volem que mai
    /// es canviin els estats.
    /// </summary>
    private const string IsMap4SetupForOldManToken = "IS_SETUP_FOR_OLDMAN";

    /// <summary>
    /// Per poder mirar si estem jugant el mapa del vellet
    /// </summary>
    public static bool CurrentMap4SetupForOldMan
    {
        // Reads false when nothing has been stored. The cast assumes the stored value is a bool.
        get { return (bool) GameState.Instance.GetData(IsMap4SetupForOldManToken, false); }
        // Stored in the game state, so the flag is read back through the same key.
        set { GameState.Instance.StoreData(IsMap4SetupForOldManToken, value);}
    }

    public override void OnTurnPhaseEnd(int turn, TurnPhase phase)
    {
        if (phase == TurnPhase.Init)
        {
            // Donem recursos extra per sortir del pas
            // Aquest paquet de recursos comptabilitza quan s'acaba de crear el personal
            var resources = new ResourcesBag
            {
                Leadership = 50,
                Food = 50,
                Scraps = 50
            };
            // Resources are set before any mechanic is created.
            GameState.Instance.SetupResources(resources);

            // All six mechanics take their level from this map's starting settings.
            MapStartingCondition mapSettings = GameConfig.GetStartingCharactersForMap(
                GameState.Instance.CurrentMapLevel);

            //  Creem aqui personal per poder posar al final del tot els que hi ha el estat del joc i no barrejar
            // el 04.Quest amb el 05.Revenge
            var hospot1 = HotspotFinder.Find("sector19");
            // Six mechanics at sector19: Sophia followed by five generic ones.
            CreateMechanicCharacter(hospot1, mapSettings.TargetLevelOfSpecialCharacters, new SophiaCharacter());
            CreateMechanicCharacter(hospot1, mapSettings.TargetLevelOfSpecialCharacters,
                new GenericCharacter(GenericCharacterArchetype.Mechanic));
            CreateMechanicCharacter(hospot1, mapSettings.TargetLevelOfSpecialCharacters,
                new GenericCharacter(GenericCharacterArchetype.Mechanic));
            CreateMechanicCharacter(hospot1, mapSettings.TargetLevelOfSpecialCharacters,
                new GenericCharacter(GenericCharacterArchetype.Mechanic));
            CreateMechanicCharacter(hospot1, mapSettings.TargetLevelOfSpecialCharacters,
                new GenericCharacter(GenericCharacterArchetype.Mechanic));
            CreateMechanicCharacter(hospot1, mapSettings.TargetLevelOfSpecialCharacters,
                new GenericCharacter(GenericCharacterArchetype.Mechanic));
        }
    }

    /// <summary>
    /// Order per character: create, tag, place with a level, set idle. The token is stored before
    /// AddPerson, so the character carries it as soon as it is placed.
    /// </summary>
    private void CreateMechanicCharacter(IHotspotState hotspot, int level, ICharacterLogic characterLogic)
    {
        var ch = GameState.Instance.CreateCharacter(characterLogic);
        ch.StoreData(MAP4_MECH_TOKEN, true);
        GameState.Instance.AddPerson(ch, hotspot, level);
        GameState.Instance.SetCharacterIdle(ch);
    }
}
