/*
 * Cat events that each hand the player one item type not yet found this game, shown through a
 * fixed dialog sequence. Found items are kept in GameState as one string of serialized items
 * joined by '|'. Each event picks its item when it is constructed and can trigger only if an
 * unused item type existed then. Triggering appends that item to the stored list before the
 * dialogs run. The list grows by one each time, so the candidate pool shrinks until no cat event
 * can trigger.
 */
using System.Collections.Generic;
using IxveVel.InternalGameCode.Serialization;
using IxveVel.Public;
using UnityEngine;

/// <summary>
/// Shared base for all cat events. It is not tied to a hotspot, and every subclass has the same
/// relative chance of 1.
/// </summary>
public abstract class BaseCatEvent : BaseDeusExEvent
{
    /// <summary>
    /// GameState key under which the found items are stored as one '|'-joined string.
    /// </summary>
    private const string CAT_ITEMS_FOUND = "CAT_ITEMS_FOUND";

    /// <summary>
    /// Set once in the constructor. Null means every item type was already found when this event
    /// was built.
    /// </summary>
    protected BaseCatItem _chosenItem;

    public BaseCatEvent() {
        // The choice reflects the items stored at construction time, not at trigger time.
        _chosenItem = FindUnusedCatItem();
    }

    /// <summary>
    /// Lets the event scheduler skip cat events once all item types are used up.
    /// </summary>
    public override bool CanTrigger()
    {
        return _chosenItem != null;
    }

    public override float RelativeTriggerChance {
        get { return 1f; }
    }

    public override IHotspotState ChosenHotspot
    {
        get { return null; }
    }

    /// <summary>
    /// Chooses uniformly among instantiable BaseCatItem types whose type is not yet in the found
    /// list. Uniqueness is by type, so two items of one class count as the same. Returns null when
    /// every type is taken, for example when all of them have already been found.
    /// </summary>
    private BaseCatItem FindUnusedCatItem() {
        List<BaseCatItem> alreadyUsedItems = GetAlreadySelectedItems();
        List<System.Type> alreadyUsedItemTypes = new List<System.Type>();
        foreach (BaseCatItem usedItem in alreadyUsedItems) {
            alreadyUsedItemTypes.Add(usedItem.GetType());
        }

        // Holds the types still available; an empty list ends the search with null below.
        List<System.Type> candidateTypes = new List<System.Type>();
        foreach (System.Type type in ConfigTypes.GetAllInstantiableTypesImplementing(typeof(BaseCatItem))) {
            if (!alreadyUsedItemTypes.Contains(type)) {
                candidateTypes.Add(type);
            }
        }

        if (candidateTypes.Count == 0) {
            return null;
        }

        return (BaseCatItem)ConfigTypes.Instantiate(Rnd.PickRandomElement(candidateTypes));
    }

    /// <summary>
    /// Rebuilds the found items from GameState. A missing key means nothing has been found yet and
    /// yields a new empty list, never null.
    /// </summary>
    public static List<BaseCatItem> GetAlreadySelectedItems() {
        string serializedItems = (string) GameState.Instance.GetData(CAT_ITEMS_FOUND, null);
        if (serializedItems == null) {
            return new List<BaseCatItem>();
        }

        // Splits the stored string on '|' and deserializes each piece back into a BaseCatItem,
        // mirroring the join in AddItemToListFoundByCat.
        return new List<BaseCatItem>(Serializer.DeserializeStatelessObjectList<BaseCatItem>(serializedItems.Split(new char[] {
            '|'
        })));
    }

    /// <summary>
    /// Read-modify-write: reloads the whole list, appends one item and overwrites the key with
    /// every item re-serialized. Callers in the Trigger methods run it before any dialog is shown.
    /// </summary>
    protected static void AddItemToListFoundByCat(BaseCatItem item) {
        List<BaseCatItem> alreadyFound = GetAlreadySelectedItems();
        alreadyFound.Add(item);
        string[] serializedItems = Serializer.SerializeStatelessObjectList(alreadyFound);
        GameState.Instance.StoreData(CAT_ITEMS_FOUND, string.Join("|", serializedItems));
    }
}

/// <summary>
/// Cat event with UrielCharacter: an intro report, five alternating cinematic lines, and a closing
/// report naming the item.
/// </summary>
public class BurritoFollowMe : BaseCatEvent {
    public override void Trigger()
    {
        DebugUtils.Assert(_chosenItem != null, "Should not call Trigger() when _chosenItem is null!");

        // Recording first means the item counts as found as soon as Trigger runs, whatever happens
        // with the dialogs.
        AddItemToListFoundByCat(_chosenItem);

        // Opens the chain with the cat token image. Each ShowWithNext queues a screen that leads
        // to the next one, and ShowLastOne at the end closes the chain.
        ReportDialogScreen reportDialog = new ReportDialogScreen(
            Text.Get("BurritoFollowMe010"))
            {
                ReportImage = "Characters/Tokens/TokenCat",
            };
        reportDialog.ShowWithNext();

        CinematicDialogScreen dialogUriel = new CinematicDialogScreen(Text.Get("BurritoFollowMe020"));
        dialogUriel.LeftImage = typeof(UrielCharacter);
        dialogUriel.RightImage = "Characters/CatBody";
        dialogUriel.ShowWithNext();

        CinematicDialogScreen dialogCat2 = new CinematicDialogScreen(Text.Get("BurritoFollowMe030"));
        dialogCat2.LeftImage = typeof(UrielCharacter);
        dialogCat2.RightImage = "Characters/CatBody";
        dialogCat2.LeftImage.GrayedOut = true;
        dialogCat2.ShowWithNext();

        CinematicDialogScreen dialogUriel2 = new CinematicDialogScreen(Text.Get("BurritoFollowMe040"));
        dialogUriel2.LeftImage = typeof(UrielCharacter);
        dialogUriel2.RightImage = "Characters/CatBody";
        dialogUriel2.ShowWithNext();

        CinematicDialogScreen dialogCat3 = new CinematicDialogScreen(Text.Get("BurritoFollowMe050"));
        dialogCat3.LeftImage = typeof(UrielCharacter);
        dialogCat3.RightImage = "Characters/CatBody";
        dialogCat3.LeftImage.GrayedOut = true;
        dialogCat3.ShowWithNext();

        CinematicDialogScreen dialogUriel3 = new CinematicDialogScreen(Text.Get("BurritoFollowMe060"));
        dialogUriel3.LeftImage = typeof(UrielCharacter);
        dialogUriel3.RightImage = "Characters/CatBody";
        dialogUriel3.ShowWithNext();

        // The closing text takes the item's DisplayName as a format argument, and the report shows
        // the item's own image instead of the cat token.
        ReportDialogScreen reportDialog2 = new ReportDialogScreen(
            Text.Get("BurritoFollowMe070", _chosenItem.DisplayName))
            {
                ReportImage = _chosenItem.ItemImage,
            };
        reportDialog2.ShowLastOne();
	}
}

/// <summary>
/// Shorter cat event with MicahCharacter: intro report, three cinematic lines (only 030 grays the
/// left portrait), then the item report.
/// </summary>
public class BurritoPetTime : BaseCatEvent {
    public override void Trigger()
    {
        DebugUtils.Assert(_chosenItem != null, "Should not call Trigger() when _chosenItem is null!");

        AddItemToListFoundByCat(_chosenItem);

        ReportDialogScreen reportDialog = new ReportDialogScreen(
            Text.Get("BurritoPetTime010"))
        {
            ReportImage = "Characters/Tokens/TokenCat",
        };
        reportDialog.ShowWithNext();

        CinematicDialogScreen dialogMicah = new CinematicDialogScreen(Text.Get("BurritoPetTime020"));
        dialogMicah.LeftImage = typeof(MicahCharacter);
        dialogMicah.RightImage = "Characters/CatBody";
        dialogMicah.ShowWithNext();

        CinematicDialogScreen dialogCat2 = new CinematicDialogScreen(Text.Get("BurritoPetTime030"));
        dialogCat2.LeftImage = typeof(MicahCharacter);
        dialogCat2.RightImage = "Characters/CatBody";
        dialogCat2.LeftImage.GrayedOut = true;
        dialogCat2.ShowWithNext();

        CinematicDialogScreen dialogMicah2 = new CinematicDialogScreen(Text.Get("BurritoPetTime040"));
        dialogMicah2.LeftImage = typeof(MicahCharacter);
        dialogMicah2.RightImage = "Characters/CatBody";
        dialogMicah2.ShowWithNext();
        
        ReportDialogScreen reportDialog2 = new ReportDialogScreen(
            Text.Get("BurritoPetTime050", _chosenItem.DisplayName))
        {
            ReportImage = _chosenItem.ItemImage,
        };
        reportDialog2.ShowLastOne();
	}
}

/// <summary>
/// Cat event with LeoricCharacter following the same five-line pattern as BurritoFollowMe, with its
/// own text keys 010 to 070.
/// </summary>
public class BurritoServantOfMine : BaseCatEvent {
    public override void Trigger()
    {
        DebugUtils.Assert(_chosenItem != null, "Should not call Trigger() when _chosenItem is null!");

        AddItemToListFoundByCat(_chosenItem);

        ReportDialogScreen reportDialog = new ReportDialogScreen(
            Text.Get("BurritoServantOfMine010"))
        {
            ReportImage = "Characters/Tokens/TokenCat",
        };
        reportDialog.ShowWithNext();

        CinematicDialogScreen dialogLeoric = new CinematicDialogScreen(Text.Get("BurritoServantOfMine020"));
        dialogLeoric.LeftImage = typeof(LeoricCharacter);
        dialogLeoric.RightImage = "Characters/CatBody";
        dialogLeoric.ShowWithNext();

        CinematicDialogScreen dialogCat2 = new CinematicDialogScreen(Text.Get("BurritoServantOfMine030"));
        dialogCat2.LeftImage = typeof(LeoricCharacter);
        dialogCat2.RightImage = "Characters/CatBody";
        dialogCat2.LeftImage.GrayedOut = true;
        dialogCat2.ShowWithNext();

        CinematicDialogScreen dialogLeoric2 = new CinematicDialogScreen(Text.Get("BurritoServantOfMine040"));
        dialogLeoric2.LeftImage = typeof(LeoricCharacter);
        dialogLeoric2.RightImage = "Characters/CatBody";
        dialogLeoric2.ShowWithNext();

        CinematicDialogScreen dialogCat3 = new CinematicDialogScreen(Text.Get("BurritoServantOfMine050"));
        dialogCat3.LeftImage = typeof(LeoricCharacter);
        dialogCat3.RightImage = "Characters/CatBody";
        dialogCat3.LeftImage.GrayedOut = true;
        dialogCat3.ShowWithNext();

        CinematicDialogScreen dialogLeoric3 = new CinematicDialogScreen(Text.Get("BurritoServantOfMine060"));
        dialogLeoric3.LeftImage = typeof(LeoricCharacter);
        dialogLeoric3.RightImage = "Characters/CatBody";
        dialogLeoric3.ShowWithNext();

        ReportDialogScreen reportDialog2 = new ReportDialogScreen(
            Text.Get("BurritoServantOfMine070", _chosenItem.DisplayName))
        {
            ReportImage = _chosenItem.ItemImage,
        };
        reportDialog2.ShowLastOne();
	}
}

public class BurritoStaringCat : BaseCatEvent {
    public override void Trigger()
    {
        DebugUtils.Assert(_chosenItem != null, "Should not call Trigger() when _chosenItem is null!");

        AddItemToListFoundByCat(_chosenItem);

        ReportDialogScreen reportDialog = new ReportDialogScreen(
            Text.Get("BurritoStaringCat010"))
        {
            ReportImage = "Characters/Tokens/TokenCat",
        };
        reportDialog.ShowWithNext();

        CinematicDialogScreen dialogCecaelia = new CinematicDialogScreen(Text.Get("BurritoStaringCat020"));
        dialogCecaelia.LeftImage = typeof(CecaeliaCharacter);
        dialogCecaelia.RightImage = "Characters/CatBody";
        dialogCecaelia.ShowWithNext();

        CinematicDialogScreen dialogCat2 = new CinematicDialogScreen(Text.Get("BurritoStaringCat030"));
        dialogCat2.LeftImage = typeof(CecaeliaCharacter);
        dialogCat2.RightImage = "Characters/CatBody";
        dialogCat2.LeftImage.GrayedOut = true;
        dialogCat2.ShowWithNext();

        CinematicDialogScreen dialogCecaelia2 = new CinematicDialogScreen(Text.Get("BurritoStaringCat040"));
        dialogCecaelia2.LeftImage = typeof(CecaeliaCharacter);
        dialogCecaelia2.RightImage = "Characters/CatBody";
        dialogCecaelia2.ShowWithNext();

        CinematicDialogScreen dialogCat3 = new CinematicDialogScreen(Text.Get("BurritoStaringCat050"));
        dialogCat3.LeftImage = typeof(CecaeliaCharacter);
        dialogCat3.RightImage = "Characters/CatBody";
        dialogCat3.LeftImage.GrayedOut = true;
        dialogCat3.ShowWithNext();

        CinematicDialogScreen dialogCecaelia3 = new CinematicDialogScreen(Text.Get("BurritoStaringCat060"));
        dialogCecaelia3.LeftImage = typeof(CecaeliaCharacter);
        dialogCecaelia3.RightImage = "Characters/CatBody";
        dialogCecaelia3.ShowWithNext();

        ReportDialogScreen reportDialog2 = new ReportDialogScreen(
            Text.Get("BurritoStaringCat070", _chosenItem.DisplayName))
        {
            ReportImage = _chosenItem.ItemImage,
        };
        reportDialog2.ShowLastOne();
	}
}

/// <summary>
/// Three-line cat event with MereganCharacter, built like BurritoPetTime and closing with text key
/// 050 and the item's image.
/// </summary>
public class BurritoTrashTime : BaseCatEvent {
    public override void Trigger()
    {
        DebugUtils.Assert(_chosenItem != null, "Should not call Trigger() when _chosenItem is null!");

        AddItemToListFoundByCat(_chosenItem);

        ReportDialogScreen reportDialog = new ReportDialogScreen(
            Text.Get("BurritoTrashTime010"))
        {
            ReportImage = "Characters/Tokens/TokenCat",
        };
        reportDialog.ShowWithNext();

        CinematicDialogScreen dialogMegeran = new CinematicDialogScreen(Text.Get("BurritoTrashTime020"));
        dialogMegeran.LeftImage = typeof(MereganCharacter);
        dialogMegeran.RightImage = "Characters/CatBody";
        dialogMegeran.ShowWithNext();

        CinematicDialogScreen dialogCat2 = new CinematicDialogScreen(Text.Get("BurritoTrashTime030"));
        dialogCat2.LeftImage = typeof(MereganCharacter);
        dialogCat2.RightImage = "Characters/CatBody";
        dialogCat2.LeftImage.GrayedOut = true;
        dialogCat2.ShowWithNext();

        CinematicDialogScreen dialogMegeran2 = new CinematicDialogScreen(Text.Get("BurritoTrashTime040"));
        dialogMegeran2.LeftImage = typeof(MereganCharacter);
        dialogMegeran2.RightImage = "Characters/CatBody";
        dialogMegeran2.ShowWithNext();

        ReportDialogScreen reportDialog2 = new ReportDialogScreen(
            Text.Get("BurritoTrashTime050", _chosenItem.DisplayName))
        {
            ReportImage = _chosenItem.ItemImage,
        };
        reportDialog2.ShowLastOne();
	}
}
