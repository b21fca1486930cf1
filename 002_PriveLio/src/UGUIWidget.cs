/// <summary>
/// Abstract UI handler base that adds no members of its own.
/// </summary>
public abstract class UGUIWidget : UGUIHandler 
{
    
}
