/// <summary>
/// GUI element that creates its own event dispatcher in the constructor, passing itself, and
/// forwards listener add and remove calls to it.
/// </summary>
public class CGuiElementEx: CGuiElement
{
	protected CDralaviaEventDispatcher m_EventDispatcher;
	public CGuiElementEx()
	{
		m_EventDispatcher = new CDralaviaEventDispatcher(this);
	}
    
    public void AddDralaviaEventListener( IDralaviaEventListener aEventListener)
	{
		m_EventDispatcher.AddDralaviaEventListener( aEventListener);
	}
    public void RemoveDralaviaEventListener( IDralaviaEventListener aEventListener)
	{
		m_EventDispatcher.RemoveDralaviaEventListener( aEventListener);
	}	
}
