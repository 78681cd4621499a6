// Room furniture numbers: TypeEnum as FURNITURE_TYPE, and FUNITURE_STATUS as the user furniture status (1 = placed in the room).
public static class CIFurniture
{
    public enum TypeEnum
    {
        FLOOR = (int)FURNITURE_TYPE.FLOOR,
        WALL = (int)FURNITURE_TYPE.WALL,
    }
}

public static class MISC
{
    public enum FUNITURE_STATUS
    {
        RUNNING = 1,
    }
}
