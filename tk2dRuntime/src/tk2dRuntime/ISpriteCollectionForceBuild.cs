using UnityEngine;

namespace tk2dRuntime
{
	/// <summary>
	/// If this interface is imlement, Force build will be called on the content
	/// </summary>
	public interface ISpriteCollectionForceBuild
	{
		/// <summary>
		/// Returns true when this object depends on the given collection, which decides whether
		/// ForceBuild is called.
		/// </summary>
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
