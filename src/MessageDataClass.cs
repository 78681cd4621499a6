/*
 * Plain data holder for a list of messages, each with its text, anser, point and receive lists and
 * a wait value.
 */
using System.Collections.Generic;

public class MessageDataClass
{
    public List<Message> message { get; set; }

    public class Message
    {
        public string message { get; set; }
        public List<string> anser { get; set; }
        public List<int> point { get; set; }
        public List<string> receive { get; set; }
        public double wait { get; set; }
    }
}
