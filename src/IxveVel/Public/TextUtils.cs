/*
 * Holds a translation id with format arguments, or a literal text, and resolves it through
 * TextManager only when Translate is called.
 */
using System.Collections.Generic;
using UnityEngine;
using IxveVel.InternalGameCode;

namespace IxveVel.Public
{
   /**
    * Represents an untranslated text, enabling everything on the game
    * to be translated to any language.
    */
   [System.Serializable]
   public class UntranslatedText
   {
      public string Ids;
      public object[] Args;

      /// <summary>
      /// When set, Translate returns it unchanged and ignores Ids and Args.
      /// </summary>
      public string FakeText;
      
      public UntranslatedText()
      {}

      public UntranslatedText(string id, params object[] args)
      {
         Ids = id;
         Args = args;
      }

      private UntranslatedText(string fakeText)
      {
         FakeText = fakeText;
      }

      public static UntranslatedText CreateFakeText(string fakeText, params string[] args)
      {
         // The arguments are formatted in at once, so the result is never translated later.
         return new UntranslatedText(string.Format(fakeText, args));
      }


      public string Translate()
      {
         if (FakeText != null)
            return FakeText;
        
         if (Args == null || Args.Length == 0)
            return TextManager.Instance.Translate(Ids);
         
         // Arguments that are themselves UntranslatedText are translated first, recursively; other
         // arguments go to string.Format unchanged. Example: a translated template "{0} x{1}" with
         // args (a text that translates to "Sword", 3) gives "Sword x3".
         object[] translatedArgs = new object[Args.Length];
         for (var i = 0; i < Args.Length; i++)
         {
            if (Args[i] is UntranslatedText)
               translatedArgs[i] = (Args[i] as UntranslatedText).Translate();
            else
               translatedArgs[i] = Args[i];            
         }
         return string.Format(TextManager.Instance.Translate(Ids), translatedArgs);
      }

      public override string ToString()
      {  
         // Logs a warning on every call, then still returns the translation.
         Debug.LogWarning("Calling ToString() directly on a UntranslatedText ID="+Ids);
         return Translate();
      }
   }

   public static class Text
   {   
      public static UntranslatedText Get(string id, params object[] args)
      {
         return new UntranslatedText(id, args);
      }

      public static UntranslatedText[] GetAllForPrefix(string idPrefix)
      {
         List<string> keys = TextManager.Instance.FindIdsStartingWith(idPrefix);
         UntranslatedText[] texts = new UntranslatedText[keys.Count];
         for (int i = 0; i < keys.Count; i++)
         {
            // No arguments are passed, so Args is empty and Translate takes the plain lookup path.
            texts[i] = new UntranslatedText(keys[i]);
         }
         return texts;
      }
   }
}
