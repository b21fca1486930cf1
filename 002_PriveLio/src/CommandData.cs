using System.Collections.Generic;

// The lines one step removed from and added to the board, so that undo can put them back.
public class CommandData
{
    public List<Line> createdListAtThisTime = new List<Line>();
    public List<Line> removedListAtThisTime = new List<Line>();

    public void Remove(Line line)
    {
        removedListAtThisTime.Add(line);
    }

    public void Create(Line line)
    {
        createdListAtThisTime.Add(line);
    }

    public void CancelCreating(Line line)
    {
        createdListAtThisTime.Remove(line);
    }

    public void CreateList(List<Line> lineList)
    {
        createdListAtThisTime.AddRange(lineList);
    }
}
