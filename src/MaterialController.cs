/// <summary>
/// Named by ChangeBackgroundColorOnStageAdvance, which only keeps it; nothing creates one.
/// </summary>
public class MaterialController
{
}
