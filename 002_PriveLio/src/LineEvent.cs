/*
 * Event trigger specialised to LineObject, adding no members of its own.
 */
using UnityEngine;

public class LineEvent : ObjectBaseEventTrigger<LineObject>
{
}
