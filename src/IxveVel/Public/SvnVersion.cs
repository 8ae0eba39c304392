/*
 * Returns a hard-coded string constant, and every call gives the same value.
 */
namespace IxveVel.Public {
  public static class SvnVersion {
    public static string Get() {
      return "4902";
    }
  }
}
