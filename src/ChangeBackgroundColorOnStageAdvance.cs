/// <summary>
/// Keeps a MaterialController field and takes one in its constructor.
/// </summary>
public class ChangeBackgroundColorOnStageAdvance
{
    private MaterialController materialController;
    
    public ChangeBackgroundColorOnStageAdvance(MaterialController materialController)
    {
    }
}
