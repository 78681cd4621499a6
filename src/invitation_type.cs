/// <summary>
/// Invitation direction: received is 1, sent is 2, and NONE is 0.
/// </summary>
public enum invitation_type { 
  NONE, 
  INVITE_RECV, 
  INVITE_SEND, 
} 
