/*
 * Converts between float vectors and fixed-point FDVector3 values scaled by 256. It also packs
 * vectors into text as "x,y,z" integers, with two vectors joined by ':'. The text form goes
 * through the fixed-point form, so a round trip keeps only steps of 1/256.
 */
using UnityEngine;
using System;

public class Tools
{
    static float Ppow = Mathf.Pow(2,8);
    static float Npow = Mathf.Pow(2, -8);
    public static string ToString(Vector3 origin,Vector3 direction )
    {
        return Parse(origin) + ":" + Parse(direction);
    }
    public static Vector3[] ToVectors(string str)
    {
        var vecStr = str.Split(':');
        return new Vector3[]{ Parse(vecStr[0]),Parse(vecStr[1]) };
    }
    public static Vector3 Parse(string str)
    {
        var vecStr = str.Split(',');
        FDVector3 vect3 = new FDVector3(int.Parse(vecStr[0]), int.Parse(vecStr[1]), int.Parse(vecStr[2]));
        return ToVector(vect3);
    }
    public static string Parse(Vector3 vect3)
    {
        FDVector3 _vect3 = ToFDVector(vect3);
        return _vect3.x+","+ _vect3.y + "," + _vect3.z;
    }
    public static FDVector3 ToFDVector(Vector3 vect3)
    {
        // The cast truncates toward zero: 1.5 becomes 384 and -0.003 becomes 0.
        return new FDVector3((int)(vect3.x * Ppow), (int)(vect3.y * Ppow), (int)(vect3.z * Ppow));
    }
    public static int Multiply(int x, int y)
    {
        // Both inputs are scaled by 256, so their product is scaled twice and is shifted back by
        // 8. For 1.5 times 2, 384 * 512 gives 196608, then 768, which is 3.
        return x * y >> 8;
    }
    public static FDVector3 Multiply(FDVector3 vect, float x)
    {
        return new FDVector3((int)(vect.x * x), (int)(vect.y * x), (int)(vect.z * x));       
    }
    public static Vector3 ToVector(FDVector3 vect)
    {
        return new Vector3(vect.x * Npow, vect.y * Npow, vect.z * Npow);
    }
    public static int ToFDFloat(float x)
    {
        return (int)(x*Ppow);
    }
    public static float Subtraction(FDVector3 vect1,FDVector3 vect2)
    {
        // Returns the squared distance in scaled units, not a difference. Dividing by 65536 gives
        // squared world units.
        return new Vector3(vect1.x- vect2.x, vect1.y - vect2.y, vect1.z - vect2.z).sqrMagnitude;
    }
    public static float ToFloat(float fd)
    {
        return fd*Npow;
    }
    public static float FDDistance(FDVector3 vect1,FDVector3 vect2)
    {
        // The root is taken on scaled components, then divided by 256 back into world units.
        // Points (0,0,0) and (768,0,1024) give a root of 1280, which is 5 units.
        return ToFloat( Mathf.Sqrt((vect2.x - vect1.x)* (vect2.x - vect1.x)+ (vect2.y - vect1.y)*(vect2.y - vect1.y)+ (vect2.z - vect1.z)*(vect2.z - vect1.z)));
    }
}
