/*
 * Pre-command step, identified by Tag, fed a key-value dictionary, reporting IsEnd.
 */
using System.Collections.Generic;

public interface IPreCommand
{
  string Tag { get; }

  void PreCommand(Dictionary<string, string> command);

  bool IsEnd { get; }
}
