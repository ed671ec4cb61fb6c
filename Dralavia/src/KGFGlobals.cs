using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Dralavia;

public static class KGFGlobals 
{	
	// this function retreives the path of an instatiated game object, from the root
	public static string GetObjectPath(GameObject theObject)
	{
		List<string> path = new List<string>();
	
		Transform objTransform = theObject.transform;
		
		do
		{
			path.Add(objTransform.name);
			
			objTransform = objTransform.parent;
			
		} while (objTransform != null);
		
		path.Reverse();
		
		return string.Join("/", path.ToArray()); 
	}
}
