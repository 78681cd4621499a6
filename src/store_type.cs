/// <summary>
/// Store product kinds: jewels, story tickets and monthly fee tickets.
/// </summary>
public enum store_type { 
  NONE, 
  JEWEL, 
  STORYTICKET, 
  MONTHLY_FEE_TICKET, 
} 
