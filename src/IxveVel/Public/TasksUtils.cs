using UnityEngine;
using System.Collections.Generic;

namespace IxveVel.Public
{

   public class TaskInfo
   {
      /** The value for indicating an infinite task. **/
      public const int INFINITE_TASK = -1;
 
      /** The value for indicating an instant task. **/
      public const int INSTANT_TASK = 0;
 
      public const int UNLIMITED_CHARACTERS_FOR_TASK = -1;

      public const int NO_CHARACTERS_NEEDED_FOR_TASK = 0;

      /** Specifies the task. **/
      public BattleType TaskType;
      
      public UntranslatedText DisplayName;
      
      public int BaseNumberOfTurns;

      public int MaxNumberOfCharacters;

      public object TaskArgs;

      public bool GrayedOut;

      // This is for tasks that broadcasts a OnSectionDestruction event
      public bool WorksOnSections;

      public UntranslatedText ExtraDescription;

      // Task controller.
      [System.Xml.Serialization.XmlIgnore]
      public IHotspotState Room;
      /// <summary>
      /// Room is excluded from XML serialization, so RoomId is the serialized link to the room.
      /// </summary>
      public int RoomId;

      /// <summary>
      /// XmlSerializer needs a public parameterless constructor.
      /// </summary>
      public TaskInfo()
      {
      }

      /// <summary>
      /// Leaves TaskArgs null and the task not grayed out.
      /// </summary>
      public TaskInfo(BattleType task, UntranslatedText displayName, int baseNumberOfTurns, int maxNumberOfCharacters, IHotspotState taskContainer)
          : this(task, displayName, baseNumberOfTurns, maxNumberOfCharacters, taskContainer, null, false)
      {
      }

      public TaskInfo(BattleType task, UntranslatedText displayName, int baseNumberOfTurns, int maxNumberOfCharacters,
         IHotspotState taskContainer, object taskArgs, bool grayedOut)
      {
         TaskType = task;
         DisplayName = displayName;
         BaseNumberOfTurns = baseNumberOfTurns;
         MaxNumberOfCharacters = maxNumberOfCharacters;
         Room = taskContainer;
         TaskArgs = taskArgs;
         GrayedOut = grayedOut;
      }
   }

   public static class TaskUtils
   {
      /**
       * Computes the number of turns required needed to do a task based on 
       * character stat values.  The formula used is:
       *    (number of characters) + floor(sum (stat points of characters) / steps)
       * 
       * @param peopleInvolved Collection of people involved in the task.  
       * @param statUsed Stat enum value to use to determine how to lower the number of turns needed.
       * @param addOnePerCharacter Whether to add one for each  character on top of using the stat points to reduce the turn time.
       *    This is a very common pattern as most task in the game allow more characters to help you complete faster.
       * @param steps Value to use when dividing the sum of stat points. 
       * @return Number of turns required to do the task.
       */
      public static int GetNumberOfTurnsToLowerUsingStepsRule(IEnumerable<ICharacterState> peopleInvolved, Stat statUsed, bool addOnePerCharacter, float steps)
      {
         Public.DebugUtils.Assert(peopleInvolved != null, "'peopleInvolved' should not be null!");
         int numberOfTurns = 0;
         int totalStatPoints = 0;
         foreach (ICharacterState person in peopleInvolved)
         {
            if (addOnePerCharacter)
            {
               numberOfTurns++;
            }
            totalStatPoints += person.Stats.GetStat(statUsed);
         }
         // Float division, since steps is a float. Example: three characters with stat 2, 4 and 5,
         // steps 4 and addOnePerCharacter true give 3 + floor(11 / 4) = 5. An empty collection
         // gives 0.
         numberOfTurns+= Mathf.FloorToInt(totalStatPoints / steps);
         return numberOfTurns;
      }

      // For Exploration tasks
      public static string GameplayActionToTaskArg(IGameplayAction action)
      {
         // FullName carries no assembly name; TaskArgToGameplayAction resolves it back with
         // Type.GetType.
         return action.GetType().FullName;
      }

      public static IGameplayAction TaskArgToGameplayAction(object taskArg)
      {
         // taskArg must be a string, or the cast throws. Type.GetType with a name that has no
         // assembly part finds only types in the calling assembly or mscorlib.
         return ConfigTypes.InstantiateGameplayAction(System.Type.GetType((string)taskArg));
      }
   }
}
