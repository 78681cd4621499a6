/*
 * Data controller subclass with no members beyond its base class.
 */
using LitJson;
using UnityEngine;


public class CGuest : DataControllerBase
{
}
