/*
 * Holds a list of entries, each with a name, x and y stored as strings, and an active flag.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class AvatarAssetData
{
	public AvatarAssetData ()
	{
	}

	public List<Datum> data { get; set; }

	public class Datum
	{
		public Datum ()
		{
		}

		public string name { get; set; }

		public string x { get; set; }

		public string y { get; set; }

		public bool active { get; set; }
	}
}
