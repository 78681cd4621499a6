/*
 * Scripted command, identified by Tag, fed a key-value dictionary, reporting IsEnd.
 */
using System.Collections.Generic;

public interface ICommand
{
  string Tag { get; }

  void Command(Dictionary<string, string> command);

  bool IsEnd { get; }
}
