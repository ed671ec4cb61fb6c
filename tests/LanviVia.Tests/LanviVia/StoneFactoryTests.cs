/*
 * Checks that the stone factory returns stones of the requested type and super flag, built from
 * its prefab arrays and placed under the factory's own transform.
 */
using System.Reflection;
using LanviVia;
using UnityEngine;
using Xunit;

namespace LanviViaTests
{
	public class StoneFactoryTests
	{
		public StoneFactoryTests()
		{
			EngineHost.Reset();
		}

		/// <summary>
		/// Builds a stone object, sets its private type field by reflection and sets its super flag
		/// as given.
		/// </summary>
		static GameObject StonePrefab(eSTONE _Type, bool _bSuper)
		{
			CStone stone = new GameObject("Stone" + _Type).AddComponent<CStone>();
			typeof(CStone).GetField("m_type", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(stone, _Type);
			stone.super = _bSuper;
			return stone.gameObject;
		}

		[Fact]
		public void StonesComeFromThePoolOfTheirTypeAndLieOnTheBoard()
		{
			CStoneFactory factory = new GameObject("Board").AddComponent<CStoneFactory>();
			// Both arrays list the two types in the same order, STONE1 then STONE2.
			factory.m_StonePrefabs = new[] { StonePrefab(eSTONE.STONE1, false), StonePrefab(eSTONE.STONE2, false) };
			factory.m_SuperStonePrefabs = new[] { StonePrefab(eSTONE.STONE1, true), StonePrefab(eSTONE.STONE2, true) };

			CStone super = factory.GetSuperStone(eSTONE.STONE2);
			Assert.Equal(eSTONE.STONE2, super.type);
			Assert.True(super.super);
			Assert.Same(factory.transform, super.transform.parent);

			// GetStone takes no type, so only the plain flag and the parent are checked.
			CStone plain = factory.GetStone();
			Assert.False(plain.super);
			Assert.Same(factory.transform, plain.transform.parent);
		}
	}
}
