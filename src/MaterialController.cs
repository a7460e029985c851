/// <summary>
/// Named by ChangeBackgroundColorOnStageAdvance as a field and parameter type; nothing creates one.
/// </summary>
public class MaterialController
{
}
