/*
 * A ScriptableObject carrying a list of extension strings to ignore; Instance returns whatever the
 * static instance field currently holds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ARVSettings : ScriptableObject 
{
	static ARVSettings instance;
	
	public ARVSettings(){}
	
	static ARVSettings(){}
	
	private static void Init()
	{
	}
	
	public static ARVSettings Instance 
	 {    
		get 
		{       
			if (instance == null)
			{
			}

			return instance;
		}    
	} 
	public List <String> ignoreExtentionList;
}
