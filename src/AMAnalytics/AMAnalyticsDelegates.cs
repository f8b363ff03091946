/*
 * Declares a parameterless, void delegate for AMAnalytics event handlers.
 */
namespace AMAnalytics {
  public delegate void EmptyEventHandler ();
}
