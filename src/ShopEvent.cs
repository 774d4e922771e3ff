/*
 * An event type with no behaviour of its own beyond EventObject.
 */
using UnityEngine;

public class ShopEvent : EventObject {
}
