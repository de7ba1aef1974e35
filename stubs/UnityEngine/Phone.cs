// Stand-in for the Unity engine (see README) and the phone: input, sensors, camera, physics, output.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

// The host sets the phone's input; held is the touch, down for one frame when it begins.
public static class Input
{
    public static Vector3 acceleration, mousePosition;
    public static Compass compass = new();
    public static LocationService location = new();
    public static bool held;
    internal static bool wasHeld;

    public static bool GetMouseButton(int button) => button == 0 && held;
    public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
}

public class Compass
{
    public bool enabled;
    public float trueHeading;
}

public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

public struct LocationInfo
{
    public float latitude, longitude;
}

public class LocationService
{
    public bool isEnabledByUser;
    public LocationServiceStatus status;
    public LocationInfo lastData;

    // A stopped service runs when the user allows it, else fails; a status the host set stays.
    public void Start(float desiredAccuracyInMeters = 10f, float updateDistanceInMeters = 10f)
    {
        // The status goes straight to Running or Failed, where Unity passes through Initializing
        // first.
        if (status == LocationServiceStatus.Stopped)
            status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
    }
}

public static class Handheld
{
    public static int vibrations;
    public static void Vibrate() => vibrations++;
}

// An orthographic camera over a screen of pixelWidth x pixelHeight.
public class Camera : Behaviour
{
    /// <summary>
    /// Size and screen are fixed here, unlike Unity's camera, where they can be set and which is
    /// perspective by default.
    /// </summary>
    const float orthographicSize = 5;
    const int pixelWidth = 800, pixelHeight = 600;

    public static Camera main => Host.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
        .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

    const float unit = 2 * orthographicSize / pixelHeight;

    public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position + transform.rotation *
        new Vector3((position.x - pixelWidth / 2f) * unit, (position.y - pixelHeight / 2f) * unit, 0), transform.rotation * Vector3.forward);

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        return new Vector3(local.x / unit + pixelWidth / 2f, local.y / unit + pixelHeight / 2f, local.z);
    }
}

public struct Ray
{
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction / direction.magnitude; }
}

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point;
    public float distance;
    public Transform transform => collider.transform;
}

public static class Physics
{
    // The nearest non-trigger collider that the ray meets.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        hitInfo = new RaycastHit { distance = float.MaxValue };
        // Triggers are always skipped here, while Unity's Raycast hits them by default.
        foreach (var sphere in Host.Colliders().Where(c => !c.isTrigger))
        {
            Vector3 offset = ray.origin - sphere.transform.position;
            float along = Vector3.Dot(offset, ray.direction);
            float disc = along * along - Vector3.Dot(offset, offset) + sphere.radius * sphere.radius;
            if (disc < 0) continue;
            float distance = -along - Mathf.Sqrt(disc);
            if (distance < 0) distance = -along + Mathf.Sqrt(disc);
            if (distance >= 0 && distance < hitInfo.distance)
                hitInfo = new RaycastHit { collider = sphere, distance = distance, point = ray.origin + ray.direction * distance };
        }
        return !(hitInfo.collider is null);
    }
}

public class Collider : Component
{
    public bool enabled = true, isTrigger;
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;
}

public class Light : Behaviour { }

public class Renderer : Component
{
    public Material material = new();
}

public class Material
{
    readonly Dictionary<string, float> floats = new();
    public Texture mainTexture;
    public void SetFloat(string name, float value) => floats[name] = value;
    public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
}

public class Texture { }

// The phone's camera picture.
public class WebCamTexture : Texture
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class AudioSource : Behaviour
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
}

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
}
