using UnityEngine;

namespace LanviVia
{
	public class CUtilsMath {
		
		// Split a Vector3 into three vectors which components correspond to a given matrix
		public static void Vector3SplitToComponents(Vector3 v1, Matrix4x4 mRot, out Vector3[] pOut)
		{
			// Clearing the translation column leaves only rotation and scale, so the transformed
			// unit vectors are pure directions.
			Matrix4x4 matrix = mRot; // just copy
			matrix.m03 = 0.0f ;
			matrix.m13 = 0.0f ;
			matrix.m23 = 0.0f ;
			
			Vector3 vAxisZ = new Vector3( 0,0,1 ) ;
			Vector3 vAxisY = new Vector3( 0,1,0 ) ;
			Vector3 vAxisX = new Vector3( 1,0,0 ) ;
			
			vAxisZ = matrix.MultiplyPoint3x4 (vAxisZ) ;
			vAxisY = matrix.MultiplyPoint3x4( vAxisY ) ;
			vAxisX = matrix.MultiplyPoint3x4( vAxisX ) ;
			
			pOut = new Vector3[3] ;
			
			float fFactorProj = 0.0f ;
			// The three parts add back up to v1 only when the rotated axes are perpendicular.
			pOut[0] = Vector3Project(v1, vAxisX, out fFactorProj) ;
			pOut[1] = Vector3Project(v1, vAxisY, out fFactorProj);
			pOut[2] = Vector3Project(v1, vAxisZ, out fFactorProj);
		}
		// Project a vector from v1 to v2 - pOut the projected vector
		public static Vector3 Vector3Project(Vector3 v1, Vector3 v2, out float pfProjLen )
		{
			Vector3 v2n = v2.normalized ;
			Vector3 pOut = new Vector3() ;
			float fLen = Vector3.Dot( v1, v2n ) ;
			pfProjLen = fLen ;
			pOut = v2n*fLen ;
			return pOut ;
		}
	}
}
