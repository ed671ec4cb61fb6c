/*
 * Each frame, including in the editor, finds the tk2dSprite on this GameObject and compares its
 * color and scale against the last values seen, refreshing colors or vertices only when one
 * changed.
 */
using System;
using UnityEngine;



// 2D Toolkit Sprite Color Updater.
[AddComponentMenu("2D Toolkit/dralavia/tk2dSpriteUpdater")]
[ExecuteInEditMode]
[System.Serializable]
public class CSpriteColorUpdate : MonoBehaviour
{
    tk2dSprite m_Sprite;
    /// <summary>
    /// Seeds the comparison so that the first update refreshes colors unless the sprite is already
    /// this color.
    /// </summary>
    Color m_Color = new Color( 1, 0, 1, 0 );
    Vector3 m_Scale = new Vector3( 1, 1, 1);

    // Update is called once per frame
    void Update()
    {
        if ( m_Sprite == null )
        {
            m_Sprite = gameObject.GetComponent<tk2dSprite>();
            if ( m_Sprite != null )
            {
                // The scale is captured here, so the first frame does not rebuild vertices.
                m_Scale = m_Sprite.scale;
            }
        }

        if ( m_Sprite != null )
        {
            if ( m_Sprite.color != m_Color )
            {
                m_Sprite.UpdateColors();
                m_Color = m_Sprite.color;
            }

            // On_Scale change, update the sprite.
            if ( m_Sprite.scale != m_Scale )
            {
                m_Sprite.UpdateVertices();
                m_Scale = m_Sprite.scale;
            }
        }
    }
}
