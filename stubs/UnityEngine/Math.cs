// Stand-in for the Unity engine (see README): vectors, rotations, math, random numbers and time.
using System;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public float magnitude => Mathf.Sqrt(Dot(this, this));

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    // A critically damped spring toward target that arrives in about smoothTime.
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        // Lacks the check Unity's SmoothDamp makes to keep the result from passing the target in
        // one step.
        float omega = 2f / Math.Max(0.0001f, smoothTime), step = omega * Time.deltaTime;
        float decay = 1f / (1f + step + 0.48f * step * step + 0.235f * step * step * step);
        Vector3 change = current - target;
        Vector3 push = (currentVelocity + change * omega) * Time.deltaTime;
        currentVelocity = (currentVelocity - push * omega) * decay;
        return target + (change + push) * decay;
    }

    // Turns the direction along the great circle and scales the length linearly.
    public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        float lengthA = a.magnitude, lengthB = b.magnitude;
        float angle = lengthA * lengthB < 1e-6f ? 0 : (float)Math.Acos(Math.Clamp(Dot(a, b) / (lengthA * lengthB), -1f, 1f));
        float sin = (float)Math.Sin(angle);
        if (sin < 1e-4f) return a + (b - a) * t;
        Vector3 direction = a / lengthA * (float)(Math.Sin((1 - t) * angle) / sin) + b / lengthB * (float)(Math.Sin(t * angle) / sin);
        return direction * (lengthA + (lengthB - lengthA) * t);
    }

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // Unity's order: Z first, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) => Axis(y, Vector3.up) * Axis(x, Vector3.right) * Axis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    static Quaternion Axis(float degrees, Vector3 axis)
    {
        float half = degrees * Mathf.Deg2Rad / 2, sin = Mathf.Sin(half);
        return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, Mathf.Cos(half));
    }

    // Angles in 0..360; the forms hold for a quaternion of any length.
    public Vector3 eulerAngles
    {
        get
        {
            float length = x * x + y * y + z * z + w * w;
            float ax = (float)Math.Asin(Math.Clamp(2 * (w * x - y * z) / length, -1f, 1f));
            float ay = Mathf.Atan2(2 * (w * y + x * z), w * w - x * x - y * y + z * z);
            float az = Mathf.Atan2(2 * (w * z + x * y), w * w - x * x + y * y - z * z);
            return new Vector3(Degrees(ax), Degrees(ay), Degrees(az));
        }
        set => this = Euler(value);
    }

    static float Degrees(float radians)
    {
        float degrees = radians * Mathf.Rad2Deg % 360;
        return degrees < 0 ? degrees + 360 : degrees;
    }

    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        if (forward.magnitude < 1e-6f) return identity;
        Quaternion turn = Euler(-(float)Math.Asin(forward.y / forward.magnitude) * Mathf.Rad2Deg, Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0);
        // Roll about forward brings the up axis to the side of upwards.
        float roll = Mathf.Atan2(-Vector3.Dot(upwards, turn * Vector3.right), Vector3.Dot(upwards, turn * Vector3.up));
        return turn * Euler(0, 0, roll * Mathf.Rad2Deg);
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        float cos = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        if (cos < 0) { cos = -cos; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
        float angle = (float)Math.Acos(Math.Min(cos, 1f)), sin = (float)Math.Sin(angle);
        float ka = sin < 1e-5f ? 1 - t : (float)Math.Sin((1 - t) * angle) / sin;
        float kb = sin < 1e-5f ? t : (float)Math.Sin(t * angle) / sin;
        return new Quaternion(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var axis = new Vector3(q.x, q.y, q.z);
        Vector3 twice = Vector3.Cross(axis, v) * 2;
        return v + twice * q.w + Vector3.Cross(axis, twice);
    }
}

public static class Mathf
{
    public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static int RoundToInt(float f) => (int)Math.Round(f);
}

public static class Random
{
    static readonly System.Random random = new System.Random();
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public static class Application
{
    public static int targetFrameRate = -1;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}
