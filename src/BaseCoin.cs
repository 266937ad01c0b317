public class BaseCoin : UnitPool
{
    public int id;
}
