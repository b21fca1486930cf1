// The bare Debugger most files call: PriveLio.Diagnostics.Debugger's static members under the global name.
public class Debugger : PriveLio.Diagnostics.Debugger
{
}
