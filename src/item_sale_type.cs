// Sale kinds of the event growth-item shop: JEWEL is money_type.JEWEL, GROWTH the item object type.
public enum item_sale_type {
  JEWEL = (int)money_type.JEWEL,
  GROWTH = (int)OBJECT_TYPE.ITEM,
}
