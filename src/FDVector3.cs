/*
 * A fixed-point vector: each component is a world coordinate times 256, as Tools converts it, so
 * every client does the same integer arithmetic.
 */
public struct FDVector3
{
    public int x;
    public int y;
    public int z;
    public FDVector3(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
