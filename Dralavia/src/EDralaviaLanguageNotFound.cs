using System;


/// <summary>
/// Exception type for a missing language; it adds nothing beyond the message and inner exception.
/// </summary>
public class EDralaviaLanguageNotFound : Exception
{
	/// Constructor.
	public EDralaviaLanguageNotFound()
	{
		
	}
	/// Constructor with an additional message field.
	public EDralaviaLanguageNotFound(string message) : base(message)
	{
		
	}
	
	/// Constructor with an additional message field and an Exception that is the origin of this exception.
	public EDralaviaLanguageNotFound(string message, System.Exception inner) : base(message, inner)
	{
		
	}


}
