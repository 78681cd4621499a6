/*
 * Task states Init, Running, Done, Cancelled and Error, valued 0 to 4.
 */
namespace CielaSpike {
  public enum TaskState {
    Init,
    Running,
    Done,
    Cancelled,
    Error,
  }
}
