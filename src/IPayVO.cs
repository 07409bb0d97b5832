/// <summary>
/// Value object of a pay item; PayItemManager keeps one and reads nothing from it.
/// </summary>
public interface IPayVO
{
}
