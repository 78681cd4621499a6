// Master event types of the event shop banner: the event itself, or its purchase page.
public enum item_select {
  EventTop = (int)event_type.EVENT_EPISODE,
  EventPurchsePage = (int)event_type.EVENT_SHOP,
}
