namespace IxveVel.Public
{
   /**
    * Provides the version string of the game.  The last number is taken
    * from the SVN revision.
    */
   public static class Version
   {
      public static string Get()
      {
         // Revision 512 gives "v1.0.512".
         return string.Format("v1.0.{0}", SvnVersion.Get());
      }
   }
}
