/*
 * Base logic for a GUI scene plus static helpers for GUI elements. OnStart looks for a "Menu"
 * child of the first screen. If that child has a fade component, SetVisible and GetVisible go
 * through the fade. Otherwise they switch the first screen's Enabled and RenderActive flags
 * directly. Every screen starts hidden. The static helpers enable buttons and elements, set text
 * on components, and resize a sliced background to fit its text.
 */
using System;
using System.Linq;
using UnityEngine;


namespace LanviVia
{
    public class CGuiLogicBase : CLogicGui
    {
        private bool                                m_bVisible;
        private MelveLio.CGuiElementFade     m_FadeElement;
        private CGuiElement                         m_MenuRoot;
        
        public CGuiElement MenuRoot
        {
            get { return m_MenuRoot; }
        }


        public CGuiLogicBase()
            : base()
        { 
        }

        public override void OnStart()
        {
            // The fade element and menu root are looked up before base.OnStart, so the
            // SetVisible(false) that follows already uses the fade when one exists.
            GameObject menu = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Menu");
            if (menu != null)
            {
                m_FadeElement = menu.GetComponent<MelveLio.CGuiElementFade>();
                m_MenuRoot    = menu.GetComponent<CGuiElement>();
            }
            base.OnStart();
            SetVisible(false);
	    }

	    public override void OnEnd()
	    {
		    base.OnEnd();
	    }

        public override void OnUpdate()
	    {
		    base.OnUpdate();
	    }

        public override void OnGuiButtonReleased(CGuiButton _Button, System.String _EventIdentifier)
	    {
		    base.OnGuiButtonReleased(_Button, _EventIdentifier);
	    }


        public virtual void SetVisible(bool bVisible)
        {
            if (m_FadeElement != null)
            {
                m_FadeElement.SetVisible(bVisible);
            }
            else
            {
                // m_bVisible is written only on this path, so GetVisible reports it only when
                // there is no fade element.
                m_bVisible = bVisible;
                GuiScreens[0].Enabled(bVisible);
                GuiScreens[0].RenderActive(bVisible);
            }
        }
        
        public virtual void SetVisible(bool bVisible, float fTime)
        {
            if (m_FadeElement != null)
            {
                m_FadeElement.SetVisible(bVisible, fTime);
            }
            else
            {
                // Without a fade component the duration is ignored and visibility switches at
                // once.
                SetVisible(bVisible);
            }
        }

        public virtual bool GetVisible()
        {
            if (m_FadeElement != null)
            {
                return m_FadeElement.GetVisible();
            }
            return m_bVisible;
        }

        public static void SetGuiElementColor( CGuiElement _obj, Color _color)
        {
            if( _obj != null )
            {
                // Colors every tk2dSprite under the element, the element's own sprites included.
                tk2dSprite[] sprites = _obj.GetComponentsInChildren<tk2dSprite>();
                foreach( tk2dSprite sprite in sprites )
                {
                    if( sprite != null )
                    {
                        sprite.color = _color;
                    }
                }
            }
        }

        public static void SetButtonEnabled(CGuiButton button, bool bEnabled)
        {
            SetButtonEnabled(button, bEnabled, true);
        }

        public static void SetButtonIdentifier(CGuiButton button, string ident)
        {
            if (button == null)
            {
                return;
            }
            // A null identifier is stored as an empty string.
            button.EventIdentifier = ident != null ? ident : "";
        }

        public static void SetButtonEnabled(CGuiButton button, bool bEnabled, bool bImmediately)
        {
            if (button == null)
            {
                return;
            }

            // Does nothing when both Enabled and RenderActive already match, so a repeated call
            // does not reset the button's state.
            if (button.Enabled != bEnabled || button.RenderActive != bEnabled)
            {
                SetElementEnabled(button, bEnabled);
                button.m_eState = bEnabled ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;
                // Running the update, screen update and post-update steps by hand makes the new
                // state show at once rather than on the next frame.
                button.Update();
                button.ScreenUpdate();
                button.ScreenPostUpdate(button.Parent);
            }
        }

        public static void SetElementEnabled(CGuiElement elem, bool bEnabled)
        {
            if (elem == null)
            {
                return;
            }
            elem.RenderActive = bEnabled;
            elem.Enabled = bEnabled;
        }

        /// <summary>
        /// Sets the text on the element's own text component; with uiCount above zero it also sets
        /// the first uiCount text components from GetComponentsInChildren, which in Unity includes
        /// the element itself.
        /// </summary>
        public static void ChangeText( CGuiElement _obj, string text, uint uiCount )
        {
            if( _obj == null ) return;
            
            CGuiTextComponent objText = _obj.GetComponent< CGuiTextComponent >();
            if( objText )
            {
                objText.Text = text;
            }

            if( uiCount == 0 ) return;
            
            uint i = 0;
            CGuiTextComponent[] arTexts = _obj.GetComponentsInChildren< CGuiTextComponent >();
            foreach( CGuiTextComponent text1 in arTexts )
            {
                // Null entries still use up one of the uiCount slots.
                if( i < uiCount )
                {
                    if( text1 != null )
                    {
                        text1.Text = text;
                    }
                    ++i;
                }
                else
                {
                    break;
                }
            }
        }

        public static void ChangeTextResize( CGuiElement _obj, string text, int heightOffset )
        {
            if( _obj == null ) return;

            CGuiImageSliced image = null;
            CGuiTextBox textBox = null;
            
            image = _obj.GetComponent< CGuiImageSliced >();
            if( image == null )
            {
                // Falls back to the first sliced image among the children when the element itself
                // has none; the text box below is found the same way.
                CGuiImageSliced[] images = _obj.GetComponentsInChildren< CGuiImageSliced >(); 
                if( images.Length > 0 )
                {
                    image = images[ 0 ];
                }
            }
            
            textBox = _obj.GetComponent< CGuiTextBox >();
            if( textBox == null )
            {
                CGuiTextBox[] texts = _obj.GetComponentsInChildren< CGuiTextBox >();
                if( texts.Length > 0 )
                {
                    textBox = texts[ 0 ];
                }                
            }

            if( (image != null) && (textBox != null) )
            {
                ChangeTextResize( textBox, image, text, heightOffset );
            }
        }
        
        public static void ChangeTextResize( CGuiTextBox _text, CGuiImageSliced _img, string _szText, int heightOffset )
        {
            if( (_text == null) || (_img == null ) ) return;
            
            // Resizes only when the text actually changes, so setting the same string again keeps
            // the current size.
            if( _text.Text != _szText )
            {
                _text.Text = _szText;
                
                Vector2 textRealSize = _text.GetTextDimensions();
                Vector2 szMax = new Vector2( 50, 60 );
                // Width is text width + 100, height is text height + offset + 37, with at least 50
                // × 60; text of 200 × 30 with offset 10 gives 300 × 77.
                Vector2 szNew = new Vector2( Math.Max( textRealSize.x + 100, szMax.x ), Math.Max( textRealSize.y + heightOffset + 37, szMax.y ) );
                _img.SetDimensions( szNew );
            }
        }
    }

}
