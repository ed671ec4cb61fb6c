/*
 * Wraps one delegate of type T and lets callers add, remove and look for handlers through
 * Delegate.Combine and Delegate.Remove. Operators + and - build new wrappers and leave the operand
 * as it was, while Add, Remove and Clear change the wrapper in place. SystemDelegate, Invoke and
 * fire all return the same stored delegate, which is null when no handler is held.
 */
using System;

public class CDralaviaGenericDelegate<T> where T : class
{
	T m_Delegate;
	
	public T SystemDelegate
	{
		get { return m_Delegate; }
	}
	
	public T Invoke
	{
		get { return m_Delegate; }
	}
	
	public T fire
	{
		get { return m_Delegate; }
	}
	
	public bool Valid
	{
		get { return m_Delegate != null; }
	}
	
	/// <summary>
	/// Runs once for each closed type T; a T that does not derive from Delegate makes the type fail
	/// to initialize on first use.
	/// </summary>
	static CDralaviaGenericDelegate ()
	{
		if (!typeof (T).IsSubclassOf (typeof (Delegate)))
		{
			throw new ArgumentException (typeof (T).FullName + " is used in CDralaviaGenericDelegate but is not typeof delegate!");
		}
	}
	
	public CDralaviaGenericDelegate (T deleg)
	{
		m_Delegate = deleg;
	}
	
	public CDralaviaGenericDelegate ()
	{
	}
	
	public void Clear()
	{
		m_Delegate = null;
	}
	
	public static CDralaviaGenericDelegate<T> operator + (CDralaviaGenericDelegate<T> lhs, T del)
	{
		// A null left side is treated as empty, so null + handler gives a wrapper holding just
		// that handler.
		if (lhs == null)
		{
			lhs	=	new CDralaviaGenericDelegate<T>();
		}
			
		T newDel	=	(T)(object)Delegate.Combine ((Delegate)(object)lhs.m_Delegate, (Delegate)(object)del);
		return new CDralaviaGenericDelegate<T> (newDel);
	}

	public static CDralaviaGenericDelegate<T> operator - (CDralaviaGenericDelegate<T> lhs, T del)
	{
		if (lhs != null)
		{
			T newDel	=	(T)(object)Delegate.Remove ((Delegate)(object)lhs.m_Delegate, (Delegate)(object)del);
			// A result with an empty invocation list is stored as null so Valid reports false.
			if (newDel!=null && ((Delegate)(object)newDel).GetInvocationList().Length == 0)
			{
				newDel = null;
			}
			return new CDralaviaGenericDelegate<T> (newDel);
		}
		// Subtracting from a null wrapper gives null, not an empty wrapper.
		return null;
	}

	public bool Contains (T deleg)
	{
		Delegate del	=	(Delegate)(object)deleg;
		
		if (Valid)
		{
			Delegate[] invList = ((Delegate)(object)m_Delegate).GetInvocationList();
			for (int i = 0; i < invList.Length; i++)
			{
				// Delegate equality compares target and method, so a newly created delegate to the
				// same method on the same object matches.
				if (invList[i] == del) return true;
			}
			return false;
		}
		return false;
	}
	
	public void Add (T deleg)
	{
		m_Delegate = (T)(object)Delegate.Combine ((Delegate)(object)m_Delegate, (Delegate)(object)deleg);
	}

	public void Remove (T deleg)
	{
		m_Delegate = (T)(object)Delegate.Remove ((Delegate)(object)m_Delegate, (Delegate)(object)deleg);
	}
	
	public static bool IsValid (CDralaviaGenericDelegate<T> wrapper)
	{
		if (wrapper != null)
		{
			return wrapper.Valid;
		}
		else return false;
	}
}
