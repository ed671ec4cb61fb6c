/*
 * Arrow widget pointing from an owner toward a target in the horizontal plane. Awake reserves a
 * render layer that only the arrow model and its camera use, and OnDestroy gives the layer back.
 * Each Update computes the heading and rotates the model around its local z axis.
 */
using UnityEngine;

namespace MelveLio
{
    [dralaviaCreateWrapper]
    public class COrientationArrow:CGuiElementEx
    {
        GameObject m_arrowModel;
		Camera m_arrowCamera;
        
        GameObject m_owner;
        GameObject m_target;
        
        int m_arrowRenderLayer = -1;
        
        public COrientationArrow():base()
        {
        }
        
        public void Awake()
        {
            // With the culling mask and the model on the same reserved layer, the arrow camera
            // renders only the arrow.
            m_arrowRenderLayer = CGlobalsBase.GetAndLockLayoutLayer();
            
            m_arrowCamera = CUnityUtils.FindGameObject(gameObject, "ArrowCam").GetComponent<Camera>();
			m_arrowCamera.GetComponent<Camera>().cullingMask = CGlobalsBase.ConvertLayerToMask(m_arrowRenderLayer);
            
            m_arrowModel = CUnityUtils.FindGameObject(gameObject, "ArrowModel");
            CUnityUtils.SetLayerRecursive(m_arrowModel, m_arrowRenderLayer);
        }
        
        public void OnDestroy()
        {
            // Frees the layer only if Awake reserved one.
            if (m_arrowRenderLayer != -1)
            {
                CGlobalsBase.FreeLockedLayoutLayer(m_arrowRenderLayer);
            }
                
        }
        
        public void SetOwnerObject( GameObject aObj)
        {
            m_owner = aObj;
        }
        
        public void SetTargetObject( GameObject aObj)
        {
            m_target = aObj;
        }
        
        public void SetVisible( bool bVisible)
		{
			base.Enabled = bVisible;
			base.RenderActive = bVisible;
			m_arrowCamera.enabled = bVisible;
		}
        
		public override void Update()
		{
			base.Update();
            
            if (m_owner != null && m_target != null)
            {
                Vector3 diff = (m_target.transform.position - m_owner.transform.position);
                Vector3 ownerForwardVector = (m_owner.transform.forward);
                // The vertical part is removed from both directions so that height differences do
                // not change the angle.
                Vector3 diffOther = diff - Vector3.Dot(diff, Vector3.up) * Vector3.up;
                diffOther.Normalize();
                Vector3 forwardOther = ownerForwardVector - Vector3.Dot(ownerForwardVector, Vector3.up) * Vector3.up;
                forwardOther.Normalize();
                
                // Vector3.Angle is unsigned (0..180), so the side test below is needed to tell
                // left from right.
                float angle = Vector3.Angle(diffOther, forwardOther);
                
                Vector3 ownerRightVector = (m_owner.transform.right);
                Vector3 rightOther = ownerRightVector - Vector3.Dot(ownerRightVector, Vector3.up) * Vector3.up;
                rightOther.Normalize();
                if (Vector3.Dot(diffOther, rightOther) > 0)
                {
                    // A target directly to the owner's right gives 90, turned into 270; directly
                    // to the left stays 90.
                    angle = 360 - angle;
                }
                
                Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
                
                m_arrowModel.transform.localRotation = q;
                
            }
        }
        
    }
}
