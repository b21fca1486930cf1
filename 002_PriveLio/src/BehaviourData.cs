// The line a step started from; undo picks it up again.
public class BehaviourData
{
    public Line started;

    public void SetData(Line line, Dot releasedDot)
    {
        started = line;
    }
}
