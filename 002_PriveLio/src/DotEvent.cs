/// <summary>
/// Event trigger for DotObject that inherits all its behavior from ObjectBaseEventTrigger.
/// </summary>
public class DotEvent : ObjectBaseEventTrigger<DotObject> { }
