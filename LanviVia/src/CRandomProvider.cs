/*
 * Weighted sets map each distinct element to a non-negative weight and keep a running total, so
 * GetRandomValue picks an element with odds in proportion to its weight. Elements come from
 * AddElement or from FromString, which reads text such as "5@2;7"; subclasses supply ParseElement
 * for int or float values. The remove methods keep the total in step with the elements. The
 * validation helpers compare the total, the element list or the key range, and either return false
 * or throw when asked to assert.
 */
using System;

using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public abstract class CWeightedSet<T> : IRandomProvider<T>
{
	/// <summary>
	/// Entries are split on ';' and value and weight on '@', and the weight defaults to 1; for
	/// example, "5@2;7" adds 5 with weight 2 and 7 with weight 1. Any failure, such as a bad
	/// number, a duplicate or a negative weight, is rethrown as one exception naming the input and
	/// the type, and elements added before the failure stay in the set.
	/// </summary>
	public void FromString( string _string )
	{
		try
		{
			string[] elementStrings = _string.Split( new char[]{ ';' }, StringSplitOptions.RemoveEmptyEntries );

			foreach ( string elementString in elementStrings )
			{
				string[] subStrings = elementString.Split( new char[]{ '@' }, StringSplitOptions.RemoveEmptyEntries );

				T elementValue = ParseElement( subStrings[0] );
				float weight = 1.0f;

				if ( subStrings.Length > 1 )
				{
					weight = float.Parse( subStrings[1] );
				}

				AddElement( elementValue, weight );
			}
		}
		catch ( Exception e )
		{
			throw new Exception("Could not parse " + _string + " as " + this.GetType() + "!", e );
		}
	}

	protected abstract T ParseElement( string _string ); 

	/// <summary>
	/// Duplicates and negative weights throw; a weight of 0 is accepted but can never be drawn
	/// ahead of the others.
	/// </summary>
	public void AddElement( T _element, float _weight )
	{
		if ( m_elements.ContainsKey( _element ) == false )
		{
			if ( _weight < 0.0f )
			{
				throw new InvalidOperationException("Element [" + _element + "] wheight < 0.0 !");
			}

			m_elements[ _element ] = _weight;
			m_totalWeight += _weight;			
		}
		else
		{
			throw new InvalidOperationException("Element [" + _element + "] was already added!");
		}
	}

	public void RemoveElement( T _element )
	{
		if ( TryRemoveElement( _element ) == false )
		{
			throw new InvalidOperationException("Element [" + _element + "] was never added!");
		}
	}

	/// <summary>
	/// Subtracts the stored weight so the total stays the sum of the remaining weights.
	/// </summary>
	public bool TryRemoveElement( T _element )
	{
		if ( m_elements.ContainsKey( _element ) == true )
		{
			float weight = m_elements[ _element ];

			m_elements.Remove( _element );

			m_totalWeight -= weight;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keys are gathered first and removed afterwards, because removing from the dictionary while
	/// enumerating it would throw.
	/// </summary>
	public void RemoveWeightsLessOrEqual( float _fWidth )
	{
		Dictionary<T,float> removeList = new Dictionary<T, float>();

		foreach ( KeyValuePair<T,float> pair in m_elements )
		{
			if ( pair.Value <= _fWidth  )
			{
				removeList.Add( pair.Key, pair.Value );
			}
		}

		foreach ( KeyValuePair<T,float> remElement in removeList )
		{
			RemoveElement( remElement.Key );
		}
	}

	/// <summary>
	/// An empty whitelist removes every element.
	/// </summary>
	public void RemoveAllNotOnWhiteList( List<T> _whiteList )
	{
		Dictionary<T,float> removeList = new Dictionary<T, float>();
		
		foreach ( KeyValuePair<T,float> pair in m_elements )
		{
			if ( _whiteList.Contains( pair.Key) == false )
			{
				removeList.Add( pair.Key, pair.Value );
			}
		}
		
		foreach ( KeyValuePair<T,float> remElement in removeList )
		{
			RemoveElement( remElement.Key );
		}
	}

	public bool HasValues()
	{
		return (m_elements.Count > 0) ;
	}

	public System.Collections.Generic.ICollection<T> Elements
	{
		get { return m_elements.Keys; }
	}
	
	public float GetElementWeight( T _element )
	{
		if ( m_elements.ContainsKey( _element ) == true )
		{
			return m_elements[ _element ];
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// The threshold is uniform in [0, total]. Pairs are walked in the dictionary's enumeration
	/// order, keeping the last key whose start offset lies below the threshold. For example, A=1
	/// and B=3 with a threshold of 2.5: A starts at 0, below 2.5, so A is kept; B starts at 1,
	/// below 2.5, so the result is B. An empty set or a threshold of exactly 0 returns default(T).
	/// </summary>
	public T GetRandomValue()
	{
		T rndVal = default( T );

		float treshold = UnityEngine.Random.Range( 0.0f, m_totalWeight );
		float dist = 0;

		foreach ( KeyValuePair<T,float> pair in m_elements )
		{
			if ( dist < treshold )
			{
				rndVal = pair.Key;
			}

			dist += pair.Value;
		}

		return rndVal;
	}
	
	public bool ValidateTotalWidthMatch( float _fValue )
	{
		return ValidateTotalWidthMatch( _fValue, false, null );
	}
	
	/// <summary>
	/// Uses Mathf.Approximately, so tiny float drift from repeated adds and removes still counts as
	/// a match.
	/// </summary>
	public bool ValidateTotalWidthMatch( float _fValue, bool _bAssert, string _szAssertName )
	{
		if ( Mathf.Approximately( _fValue, m_totalWeight) == false  )
		{
			if ( _bAssert == true )
			{
				throw new System.Exception("Total Width Mismatch in: " + _szAssertName);
			}

			return false;
		}		
		
		return true;
	}

	public bool ValidateItems( T[] _array )
	{
		return ValidateItems( _array, false, null );
	}
	
	/// <summary>
	/// Counts are compared first; then each array value must be a key.
	/// </summary>
	public bool ValidateItems( T[] _array, bool _bAssert, string _szAssertName )
	{
		if ( m_elements.Count != _array.Length )
		{
			if ( _bAssert == true )
			{
				throw new System.Exception("Registerd Value Length mismatch expected Length: " + _szAssertName );
			}
			
			return false;
		}

		foreach( T _value in _array )
		{
			if ( m_elements.ContainsKey( _value) == false )
			{
				if ( _bAssert == true )
				{
					throw new System.Exception("Value [" + _value + "] not given in: " + _szAssertName);
				}
				
				return false;
			}
		}

		return true;

	}
	
	
	protected Dictionary<T,float> m_elements = new Dictionary<T, float>();

	/// <summary>
	/// Sum of all weights; only AddElement and TryRemoveElement change it.
	/// </summary>
	private float m_totalWeight = 0.0f;
};

// ------------------------------------------------------------------

public class CWeightedIntSet : CWeightedSet<int> {

	/// <summary>
	/// Copies the pairs as Duplicate does; the round trip through ToString and Parse failed, as
	/// ToString does not give the "value@weight;" format.
	/// </summary>
	public CWeightedIntSet Clone()
	{
		return Duplicate();	
	}

	/// <summary>
	/// Rebuilds the copy through AddElement, so its total is recomputed from the same pairs.
	/// </summary>
	public CWeightedIntSet Duplicate()
	{
		CWeightedIntSet dup = new CWeightedIntSet();
		foreach ( KeyValuePair<int,float> pair in m_elements) {
			dup.AddElement( pair.Key, pair.Value );
		}
		return dup;
	}

	public bool ValidateKeyRange( int _min, int _max )
	{
		return ValidateKeyRange( _min, _max, false, null );
	}
	
	/// <summary>
	/// Both bounds are inclusive.
	/// </summary>
	public bool ValidateKeyRange( int _min, int _max, bool _bAssert, string _szAssertName )
	{
		foreach( KeyValuePair<int,float> _value in m_elements )
		{
			if ( _value.Key < _min || _value.Key > _max )
			{
				if ( _bAssert == true )
				{
					throw new System.Exception("Value [" + _value.Key + "] exceeds min/max: [" + _min + "/" + _max + "] in: " + _szAssertName);
				}
				
				return false;
			}
		}
		
		return true;
		
	}
	
	public static CWeightedIntSet Parse( string _string)
	{
		CWeightedIntSet set = new CWeightedIntSet();
		
		set.FromString( _string );
		
		return set;
	}

	protected override int ParseElement( string _string ) 
	{
		return int.Parse( _string );
	}
};

/// <summary>
/// Float keys are matched by exact equality, so 0.1 and 0.1000001 are separate elements.
/// </summary>
public class CWeightedFloatSet : CWeightedSet<float> {


	public CWeightedFloatSet Clone()
	{
		return Duplicate();
	}
	
	public CWeightedFloatSet Duplicate()
	{
		CWeightedFloatSet dup = new CWeightedFloatSet();
		foreach ( KeyValuePair<float,float> pair in m_elements) {
			dup.AddElement( pair.Key, pair.Value );
		}
		return dup;
	}
	
	public static CWeightedFloatSet Parse( string _string )
	{
		CWeightedFloatSet set = new CWeightedFloatSet();
		
		set.FromString( _string );
		
		return set;
	}

	protected override float ParseElement( string _string ) 
	{
		return float.Parse( _string );
	}

};
