/*
 * Parameter holder with an identifier; ToDictionary yields an empty map unless overridden.
 */
using System.Collections.Generic;

public class CLogicParams
{
	public string m_Identifier;
	
	public virtual Dictionary<string, string> ToDictionary()
	{
		return new Dictionary<string, string>();
	}
}
