/*
 * Declares a parameterless, void delegate type for the CustomCode namespace.
 */
namespace CustomCode {
  public delegate void EmptyEventHandler ();
}
